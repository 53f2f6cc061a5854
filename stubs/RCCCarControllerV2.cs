// Stand-in for RCC, a car physics controller (RCCCarControllerV2 and its touch buttons,
// RCCUIController). No physics here: while enabled the car speeds up to maxspeed and moves forward
// along its facing; speed is in km/h.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour {
    public Transform FrontLeftWheelTransform, FrontRightWheelTransform, RearLeftWheelTransform, RearRightWheelTransform;
    public RCCUIController leftArrowUI, rightArrowUI;
    public bool useAccelerometerForSteer;
    public float speed;
    public float maxspeed = 150;
    public float acceleration = 30;

    public void CreateWheelColliders() {
    }

    void FixedUpdate() {
        speed = Mathf.MoveTowards(speed, maxspeed, acceleration * Time.deltaTime);
        transform.position += transform.forward * (speed / 3.6f * Time.deltaTime);
    }
}

public class RCCUIController : MonoBehaviour {
}
