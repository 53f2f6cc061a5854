using UnityEngine;

/// <summary>
/// Every emitInterval seconds puts one of trafficCars distanceAhead in front of the player, in a
/// random lane of GameplayScript.numberLanes. The cars are parented to the emitter, where
/// DestructorCarTraffic looks for them.
/// </summary>
public class EmitterCarTraffic : MonoBehaviour {
    [HideInInspector]
    public GameObject player;
    public GameObject[] trafficCars;
    public float emitInterval = 2;
    public float distanceAhead = 80;
    public float laneWidth = 3;

    void Start() {
        InvokeRepeating("EmitCar", emitInterval, emitInterval);
    }

    void EmitCar() {
        // Lanes are centred on the road; e.g. 2 lanes 3 wide sit at x -1.5 and 1.5.
        int lanes = GameplayScript.Instance.numberLanes;
        float x = (Random.Range(0, lanes) - (lanes - 1) * 0.5f) * laneWidth;
        Vector3 position = new Vector3(x, 0, player.transform.position.z + distanceAhead);

        GameObject car = Instantiate(trafficCars[Random.Range(0, trafficCars.Length)], position, Quaternion.identity);
        car.transform.SetParent(transform);
    }
}
