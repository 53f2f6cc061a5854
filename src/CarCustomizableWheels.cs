/*
 * Tracks the bought and committed flags for one tire choice, and places tire meshes under a car's
 * wheel anchors using the matching texture from GameConstructor's tire list.
 */
using UnityEngine;
using CyneVik;
using CyneVik.GameConstructor;

[System.Serializable]
public class CarCustomizableWheels
{
    public bool locked = true;
    public bool active;

    public CarCustomizableWheels (bool locked, bool active) {
        this.locked = locked;
        this.active = active;
    }

    public void Setup (Transform[] wheelsTransform, int index) {

        active = true;
        locked = false;

        // Adds meshes without removing any, so callers delete the old tires first.
        Preview(wheelsTransform, index);
    }

    public void Preview (Transform[] wheelsTransform, int index) {
        foreach (Transform parent in wheelsTransform) {
            // Anchors whose names contain Wheel_FL or Wheel_RL get the left prefab; every other
            // anchor gets the right one.
            if (parent.gameObject.name.Contains("Wheel_FL") || parent.gameObject.name.Contains("Wheel_RL")) {
                GameObject leftWheelClone = Object.Instantiate(GameConstructor.Instance.tirePrefabL, parent.position, parent.rotation);
                // Reading .material gives this clone its own material copy, so the texture change
                // stays on this tire.
                leftWheelClone.GetComponent<Renderer>().material.mainTexture = GameConstructor.Instance.tires[index].GetTexture();
                leftWheelClone.transform.SetParent(parent);
            } else {
                GameObject rightWheelClone = Object.Instantiate(GameConstructor.Instance.tirePrefabR, parent.position, parent.rotation);
                rightWheelClone.GetComponent<Renderer>().material.mainTexture = GameConstructor.Instance.tires[index].GetTexture();
                rightWheelClone.transform.SetParent(parent);
            }
        }
    }

    internal void Buy()
    {
        locked = false;
    }
}
