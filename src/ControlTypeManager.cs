/*
 * Sets the touch and tilt toggles in this object's ToggleGroup from the stored isTouchControl
 * flag, and stores the flag again when a toggle is picked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlTypeManager : MonoBehaviour {

	private ToggleGroup toggleGroup;

	void Start () {

		toggleGroup = GetComponent<ToggleGroup>();


		foreach(Toggle toggle in toggleGroup.GetComponentsInChildren<Toggle>()) {
			if(toggle.gameObject.name == "ControlTouchButton") {
				toggle.isOn = PlayerPrefsX.GetBool("isTouchControl");
			}
			if(toggle.gameObject.name == "ControlTiltButton") {
				toggle.isOn = !PlayerPrefsX.GetBool("isTouchControl");
			}
		}
	}

	/// <summary>
	/// Any object name other than ControlTouchButton, tilt included, selects tilt control.
	/// </summary>
	public void SwitchControl(GameObject obj){
		if(obj.name == "ControlTouchButton"){
			PlayerPrefsX.SetBool("isTouchControl", true);
		}
		else{
			PlayerPrefsX.SetBool("isTouchControl", false);
		}
	}

}
