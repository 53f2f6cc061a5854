using UnityEngine;

/// <summary>
/// Removes the traffic cars that the player has left more than distanceBehind behind.
/// </summary>
public class DestructorCarTraffic : MonoBehaviour {
    [HideInInspector]
    public GameObject player;
    public float distanceBehind = 20;
    private EmitterCarTraffic[] emitters;

    // The emitters are looked up once; like the player, only those in the scene at start count.
    void Start() {
        emitters = FindObjectsOfType<EmitterCarTraffic>();
    }

    void Update() {
        foreach (EmitterCarTraffic emitter in emitters) {
            foreach (Transform car in emitter.transform) {
                if (car.position.z < player.transform.position.z - distanceBehind) {
                    Destroy(car.gameObject);
                }
            }
        }
    }
}
