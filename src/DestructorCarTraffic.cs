using UnityEngine;

/// <summary>
/// Removes the traffic cars that the player has left more than distanceBehind behind.
/// </summary>
public class DestructorCarTraffic : MonoBehaviour {
    [HideInInspector]
    public GameObject player;
    public float distanceBehind = 20;

    void Update() {
        foreach (EmitterCarTraffic emitter in FindObjectsOfType<EmitterCarTraffic>()) {
            foreach (Transform car in emitter.transform) {
                if (car.position.z < player.transform.position.z - distanceBehind) {
                    Destroy(car.gameObject);
                }
            }
        }
    }
}
