/*
 * Moves the garage camera to a viewpoint chosen by part type. Enabling this component turns off
 * the MouseOrbit on the same object, and disabling it turns MouseOrbit back on, so the two take
 * turns driving the camera.
 */
using System.Collections.Generic;
using UnityEngine;
using CyneVik;

[System.Serializable]
public class GarageCameraPosition {
    public Transform position;
    public CarCustomizationPartTypes type;
}

public class GarageCameraManager : MonoBehaviour {

    public static GarageCameraManager Instance;
    public Transform target;
    public List<GarageCameraPosition> garageCameraPositions;

    void Awake () {
        Instance = this;
    }

    void OnEnable () {
        gameObject.GetComponent<MouseOrbit>().enabled = false;
    }

    private void OnDisable () {
        gameObject.GetComponent<MouseOrbit>().enabled = true;
    }

    void LateUpdate () {
        if (target != null) {
            // Position
            Vector3 targetPosition = target.position;
            // The camera aims one unit behind the viewpoint, measured along the viewpoint's yaw
            // only.
            targetPosition -= Quaternion.Euler(0, target.eulerAngles.y, 0) * Vector3.forward;
            // Position and rotation both ease by 2 × deltaTime per frame, about 0.033 at 60 frames
            // per second.
            transform.position = Vector3.Slerp(transform.position, targetPosition, 2 * Time.deltaTime);

            // Rotation
            Quaternion lookRotation = Quaternion.LookRotation(target.position - transform.position, Vector3.up);
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, 2 * Time.deltaTime);
        } else {
            // With no target the component turns itself off, and OnDisable then hands the camera
            // back to MouseOrbit.
            enabled = false;
        }
    }

    private Transform GetGarageCameraPositionByType (CarCustomizationPartTypes type) {
        foreach (GarageCameraPosition garageCameraPosition in garageCameraPositions) {
            if (garageCameraPosition.type == type) {
                return garageCameraPosition.position;
            }
        }

        return null;
    }

    public void Target (CarCustomizationPartTypes type) {
        // If no entry matches the type, target is null and the next LateUpdate disables the
        // component again.
        target = GetGarageCameraPositionByType(type);
        enabled = true;
    }

    public void Disable () {
        target = null;
        enabled = false;
    }
}
