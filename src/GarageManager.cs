/*
 * Sets up the garage scene: restores normal time scale, creates playerScore at 0 if it is missing,
 * plays menu music, and returns to Menu when Escape is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GarageManager : MonoBehaviour {

    void Start () {
        Time.timeScale = 1;

        if (!PlayerPrefsX.HasKey("playerScore")) {
            PlayerPrefsX.SetInt("playerScore", 0);
        }

        TrafficRacer.BackgroundMusicManager.Instance.SetMenuMusic();
    }

	private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Transition.LoadLevel("Menu", 0.5f, new Color(87f / 255f, 217f / 255f, 228f / 255f, 1f));
        }
    }
}
