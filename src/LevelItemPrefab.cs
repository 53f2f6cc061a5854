/*
 * Drives one level tile: it shows the level number, swaps the unlocked and locked child views from
 * the shared LevelCustomizable on each GUI pass, and on click either opens the unlock popup or
 * stores the chosen index and opens the start popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelItemPrefab : MonoBehaviour {

	public LevelCustomizable LevelCustomizable;
	public int IndexLevel;

	private GameObject UnlockedPart;
	private GameObject LockedPart;
	private GameObject NumberLevelText;
	private GameObject LockImage;

	void OnGUI(){
		UnlockedPart.SetActive(!LevelCustomizable.locked);
		LockedPart.SetActive(LevelCustomizable.locked);
	}

	void Start () {
		UnlockedPart = transform.Find("UnlockPart").gameObject;
		LockedPart = transform.Find("LockPart").gameObject;
		NumberLevelText = transform.Find("UnlockPart/LevelNumberText").gameObject;

		// IndexLevel is zero-based, so index 0 is shown as 1.
		NumberLevelText.GetComponent<Text>().text = (IndexLevel + 1).ToString();

		GetComponent<AnimatedButton>().onClick.AddListener(() => {
			if(LevelCustomizable.locked) {
				SingletonPrefab<PopupManager>.Instance.OpenBuyPopupLevel(LevelCustomizable, IndexLevel);
			}
			else {
				PlayerPrefsX.SetInt("levelChoise", IndexLevel);
				SingletonPrefab<PopupManager>.Instance.OpenStartGamePopup();
			}
		});

	}
}
