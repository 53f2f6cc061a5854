/*
 * Tracks whether one car colour is bought and whether it is the committed one, and copies that
 * colour from GameConstructor's list into a material.
 */
using UnityEngine;
using CyneVik;
using CyneVik.GameConstructor;

[System.Serializable]
public class CarCustomizableColors
{
    public bool locked = true;
    public bool active;

    public CarCustomizableColors (bool locked, bool active) {
        this.locked = locked;
        this.active = active;
    }

    public void Setup (Material material, int index) {
        active = true;
        locked = false;

        material.color = GameConstructor.Instance.carColors[index];
    }

    /// <summary>
    /// Changes only the material and leaves both flags as they were.
    /// </summary>
    public void Preview (Material material, int index) {
        material.color = GameConstructor.Instance.carColors[index];
    }

    public void Buy () {
        locked = false;
    }
}
