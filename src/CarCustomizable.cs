/*
 * Holds a car's customization state and applies it in the garage: a serialized list of upgrade
 * parts, plus wheel and colour entries sized to the tire and colour lists in
 * GameConstructor.Instance. UI events call Preview methods to show an option without committing
 * it, Setup methods to commit it, Buy methods to unlock it, and the CancelAllNotApply methods to
 * fall back to whatever is flagged active. Wheel changes first collect the anchors with
 * InitWheelsPoint, then delete the old tires, then let the wheel entry instantiate new ones.
 */
using System.Collections.Generic;
using UnityEngine;
using CyneVik;
using CyneVik.GameConstructor;

public class CarCustomizable : MonoBehaviour {
    public Material mainMaterial;

    [Header("Customization")]
    public CarCustomizablePart[] parts;
    [HideInInspector]
    public CarCustomizableWheels[] wheels;
    [HideInInspector]
    public CarCustomizableColors[] colors;
    [HideInInspector]
    private int currentWheelsIndex = 0;
    [HideInInspector]
    private int currentColorIndex = 0;
    private Transform[] wheelsTransform;
    private float minimalY;

    [Header("General")]
    public bool locked = true;
    public int priceFactor = 1;

    private float platformY = 0.12f;

    // Use this for initialization
    void Start() {
        // The arrays are rebuilt when missing or shorter than the GameConstructor lists, so every
        // index those lists can produce is valid; longer arrays are kept as they are.
        if (wheels == null || wheels.Length < GameConstructor.Instance.tires.Length) {
            InitWheels();
        }

        if (colors == null || colors.Length < GameConstructor.Instance.carColors.Length) {
            InitColors();
        }
    }

    public void InitWheels() {
        // Every entry starts locked and inactive, and any earlier flags are discarded; only Buy or
        // Setup unlocks an entry.
        wheels = new CarCustomizableWheels[GameConstructor.Instance.tires.Length];
        wheels[0] = new CarCustomizableWheels(true, false);

        for (int i = 1; i < GameConstructor.Instance.tires.Length; i++) {
            wheels[i] = new CarCustomizableWheels(true, false);
        }
    }

    public void InitColors() {
        colors = new CarCustomizableColors[GameConstructor.Instance.carColors.Length];
        colors[0] = new CarCustomizableColors(true, false);

        for (int i = 1; i < GameConstructor.Instance.carColors.Length; i++) {
            colors[i] = new CarCustomizableColors(true, false);
        }
    }

    public void BuyCar() {
        locked = false;
    }

    private void InitWheelsPoint() {
        // Collects the direct children of the child named Wheels; each one is an anchor that holds
        // tire meshes. The list is rebuilt on every call.
        List<Transform> transforms = new List<Transform>(4);
        Transform parentWheels = MyUtils.GetChildGameObject(gameObject, "Wheels").transform;
        foreach (Transform parent in parentWheels) {
            transforms.Add(parent);
        }
        wheelsTransform = transforms.ToArray();
    }

    // Update wheels after buy
    public void BuyWhell(int index) {
        wheels[index].Buy();
    }

    // Event call when player install new wheels
    public void SetupWheels(int index) {

        InitWheelsPoint();
        // The old tires go first, otherwise each anchor would hold two meshes.
        DeleteAllWheels();

        currentWheelsIndex = index;
        wheels[index].Setup(wheelsTransform, index);
    }

    public void UpdateCarVerticalPositionInGarage() {
        UpdateMinimalY();
        // The car is moved to the origin in x and z. Example: car origin at y 0 and wheel bottom
        // at -0.35 gives minimalY 0.12 + 0.35 = 0.47, so the wheel bottom rests at y 0.12.
        gameObject.transform.position = new Vector3(0, minimalY, 0);
    }

    private void UpdateMinimalY()
    {
        // Measures the first child of the first anchor, which is a tire placed by Setup or
        // Preview; if no anchors were collected yet, minimalY keeps its last value.
        if (wheelsTransform != null)
            minimalY = platformY + Mathf.Abs(transform.position.y - wheelsTransform[0].GetChild(0).GetComponent<MeshRenderer>().bounds.min.y);
    }

    // Event call when player preview new wheels
    public void PreviewWheels(int index) {

        InitWheelsPoint();
        DeleteAllWheelsWithoutActive();

        wheels[index].Preview(wheelsTransform, index);
    }

    // Reset wheels when player cancel selected new wheels
    public void CancelAllNotApplyWheel() {
        // Restores the first entry flagged active; if none is active, the previewed tires stay.
        for (int i = 0; i < wheels.Length; i++) {
            if (wheels[i].active) {
                SetupWheels(i);
                break;
            }
        }
    }

    private void DeleteAllWheels() {

        if (wheels == null || wheels.Length < GameConstructor.Instance.tires.Length) {
            InitWheels();
        }

        wheels[currentWheelsIndex].active = false;
        foreach (Transform parent in wheelsTransform) {
            foreach (Transform wheel in parent) {
                // Unity destroys objects at the end of the frame, so destroying children while
                // looping over this parent does not disturb the loop.
                Destroy(wheel.gameObject);
            }
        }
    }

    private void DeleteAllWheelsWithoutActive() {
        foreach (Transform parent in wheelsTransform) {
            foreach (Transform wheel in parent) {
                Destroy(wheel.gameObject);
            }
        }
    }

    // Event call when player preview new color
    public void PreviewColor(int index) {
        // Writes straight into mainMaterial without changing any flag; CancelAllNotApplyColor
        // undoes it by reapplying the active colour.
        colors[index].Preview(mainMaterial, index);
    }

    // Event call when player apply new color
    public void SetupColor(int index) {
        if (colors == null || colors.Length < GameConstructor.Instance.carColors.Length) {
            InitColors();
        }

        // Clears the previously committed colour's flag before flagging the new one.
        colors[currentColorIndex].active = false;
        currentColorIndex = index;
        colors[index].Setup(mainMaterial, index);
    }

    // Buy color
    public void BuyColor(int index) {
        colors[index].Buy();
    }

    // Reset color, when player cancel selected new color (not apply)
    public void CancelAllNotApplyColor() {
        // Reapplies the first active colour through SetupColor; if no entry is active, the
        // previewed colour stays on the material.
        for (int i = 0; i < colors.Length; i++) {
            if (colors[i].active) {
                SetupColor(i);
                break;
            }
        }
    }

    // Buy parts
    public void BuyUpgrade(int index) {
        parts[index].Buy();
    }

    // Setup parts
    public void SetupUpgrade(int index, bool active) {
        parts[index].SetActive(active);
    }

    // Cancel apply parts
    public void CancelAllNotApplyPart() {
        foreach (CarCustomizablePart part in parts) {
            // Re-shows each part from its stored active flag, which undoes any PreviewPart
            // display.
            part.SetActive(part.active);
        }
    }

    // Cancel all
    public void CancelAllnNotApplyAll() {
        CancelAllNotApplyColor();
        CancelAllNotApplyPart();
        CancelAllNotApplyWheel();
    }

    // Return array status upgrades
    public List<StatusDetail> GetArrayStatusUpgrades() {
        List<StatusDetail> arrayStatus = new List<StatusDetail>();
        foreach (CarCustomizablePart part in parts) {
            // Locked takes priority over active, so an entry that is both is reported as LOCKED.
            // The list order matches the array index.
            if (part.locked) {
                arrayStatus.Add(StatusDetail.LOCKED);
            } else {
                arrayStatus.Add(part.active ? StatusDetail.ACTIVE : StatusDetail.BOUGHT);
            }
        }

        return arrayStatus;
    }

    // Return array status colors
    public List<StatusDetail> GetArrayStatusColors() {

        if (colors == null || colors.Length < GameConstructor.Instance.carColors.Length) {
            InitColors();
        }

        List<StatusDetail> arrayStatus = new List<StatusDetail>();
        foreach (CarCustomizableColors color in colors) {
            if (color.locked) {
                arrayStatus.Add(StatusDetail.LOCKED);
            } else {
                arrayStatus.Add(color.active ? StatusDetail.ACTIVE : StatusDetail.BOUGHT);
            }
        }

        return arrayStatus;
    }

    // Return array status wheels
    public List<StatusDetail> GetArrayStatusWheels() {

        if (wheels == null || wheels.Length < GameConstructor.Instance.tires.Length) {
            InitWheels();
        }

        List<StatusDetail> arrayStatus = new List<StatusDetail>();
        foreach (CarCustomizableWheels wheel in wheels) {
            if (wheel.locked) {
                arrayStatus.Add(StatusDetail.LOCKED);
            } else {
                arrayStatus.Add(wheel.active ? StatusDetail.ACTIVE : StatusDetail.BOUGHT);
            }
        }

        return arrayStatus;
    }
}
