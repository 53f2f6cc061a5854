/*
 * Mirrors the push notification preference in this object's Toggle, defaulting to on, and stores
 * the toggle state when switched.
 */
using UnityEngine;
using UnityEngine.UI;

public class PushNotificationManager : MonoBehaviour {

	private Toggle toggle;

	void Start () {
		toggle = GetComponent<Toggle>();

		toggle.isOn = PlayerPrefsX.GetBool("enabledPushNotification", true);
	}

	public void SwitchPushNotificationEnabled(){
		PlayerPrefsX.SetBool("enabledPushNotification", toggle.isOn);
	}

}
