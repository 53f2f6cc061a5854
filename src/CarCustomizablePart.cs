/*
 * Describes one upgradeable body part as two alternative GameObjects, a default one and an
 * upgraded one, and shows one or the other according to active; locked records whether the part is
 * bought.
 */
using UnityEngine;
using CyneVik;

[System.Serializable]
public class CarCustomizablePart {
    public bool locked = true;
    public bool active;
    public CarCustomizationPartTypes type;
    public GameObject defaultGameObject;
    public GameObject upgradedGameObject;

    /// <summary>
    /// Maps the part type to its shop label; any value not listed falls back to Body.
    /// </summary>
    public static string GetTextForShopByType (CarCustomizationPartTypes type) {
        string strType = "";
        switch (type) {
            case CarCustomizationPartTypes.Front: strType = "Bumper"; break;
            case CarCustomizationPartTypes.Hood: strType = "Hood"; break;
            case CarCustomizationPartTypes.Rear: strType = "Back"; break;
            case CarCustomizationPartTypes.Side: strType = "Side"; break;
            case CarCustomizationPartTypes.Spoiler: strType = "Spoiler"; break;
            default: strType = "Body"; break;
        }
        return strType;
    }

    /// <summary>
    /// Relocks the part and shows the default object, but leaves active unchanged.
    /// </summary>
    public void Reset () {
        locked = true;

        if (defaultGameObject != null) {
            defaultGameObject.SetActive(true);
        }

        if (upgradedGameObject != null) {
            upgradedGameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The class is not a MonoBehaviour, so Unity never calls this each frame; it runs only through
    /// SetActive.
    /// </summary>
    void Update () {

        if (defaultGameObject != null) {
            defaultGameObject.SetActive(!active);
        }

        if (upgradedGameObject != null) {
            upgradedGameObject.SetActive(active);
        }
    }

    public void Buy () {
        locked = false;
    }

    public void SetActive (bool value) {
        active = value;
        Update();
    }

    /// <summary>
    /// Shows the upgrade without setting active, so a later SetActive(active) restores the
    /// committed look.
    /// </summary>
    public void PreviewPart () {
        if (defaultGameObject != null) {
            defaultGameObject.SetActive(false);
        }

        if (upgradedGameObject != null) {
            upgradedGameObject.SetActive(true);
        }
    }
}
