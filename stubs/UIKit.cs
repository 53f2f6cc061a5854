// Stand-in for the UI kit that the game uses: AnimatedButton (a button with onClick), Popup (Open,
// Close) and Transition (a fade that loads a scene), and for the MouseOrbit camera script, a plain
// component here.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class AnimatedButton : MonoBehaviour {
    public UnityEvent onClick = new UnityEvent();
}

public class Popup : MonoBehaviour {
    public void Open() {
        gameObject.SetActive(true);
        transform.localScale = Vector3.one;
    }

    public void Close() {
        Destroy(gameObject);
    }
}

public static class Transition {
    public static void LoadLevel(string scene, float duration, Color color) {
        SceneManager.LoadScene(scene);
    }
}

public class MouseOrbit : MonoBehaviour {
}
