/*
 * Creates each popup as a fresh instance of a prefab field, fills its texts by child path, wires
 * its button listeners, then passes it to ShowPopup, which parents it under the scene's Canvas and
 * opens it. currentPopup is shared state: each Open method assigns it before calling ShowPopup, so
 * those two steps must stay in that order. Purchases go through ScoreManager, level unlocks and
 * money rewards through rewarded video calls, and game-state buttons through GameplayScript and
 * Transition.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CyneVik.GameConstructor;
using TrafficRacer;

[Prefab("PopupManager")]
public class PopupManager : SingletonPrefab<PopupManager>
{

	[Header("Popups")]
	public GameObject buyPopup;
	public GameObject freeMoneyPopup;
	public GameObject addingMoneySuccessPopup;
	public GameObject needMoneyPopup;
	public GameObject failedVideoLoadPopup;
	public GameObject settingsPopup;
	public GameObject startGamePopup;
	public GameObject winGamePopup;
	public GameObject pauseGamePopup;
	public GameObject settingsInGamePopup;

	/// <summary>
	/// Holds only the most recently created popup; each Open call overwrites it.
	/// </summary>
	private GameObject currentPopup;


	/// <summary>
	/// Looked up by name on every access, so the current scene needs a GameObject named Canvas that
	/// carries a Canvas component.
	/// </summary>
	Canvas m_canvas { get { return GameObject.Find("Canvas").GetComponent<Canvas>(); } }
 
	/// <summary>
	/// The listener charges the price first; only if ClaimScore succeeds is the detail applied by
	/// type and the car data saved, otherwise nothing changes.
	/// </summary>
	public void OpenBuyPopupDetail(CarCustomizable carCustomizable, BuyTypePopup type, int indexDetail, int price){
		currentPopup = Instantiate(buyPopup);
		currentPopup.transform.Find("HeadlineText").gameObject.GetComponent<Text>().text = "Buy";
		currentPopup.transform.Find("InfoText").gameObject.GetComponent<Text>().text = "You really want to \r\n bought ?";
		currentPopup.transform.Find("BuyButton/TextBuyButton").gameObject.GetComponent<Text>().text = "Buy $" + price;
		currentPopup.transform.Find("BuyButton").gameObject.GetComponent<AnimatedButton>().onClick.AddListener(() => {
			if(ScoreManager.ClaimScore(price)){
				switch(type){
					case BuyTypePopup.Color:
						carCustomizable.SetupColor(indexDetail);
						break;
					case BuyTypePopup.Wheel:
						carCustomizable.SetupWheels(indexDetail);
						break;
					// Parts are recorded as bought before being applied, while colors and wheels
					// are only set up.
					case BuyTypePopup.Part:
						carCustomizable.BuyUpgrade(indexDetail);
						carCustomizable.SetupUpgrade(indexDetail, true);
						break;
				}
				PlayerCarsManager.Instance.UpdateSaveData();
			}
		});
		ShowPopup();
	}

	/// <summary>
	/// Unlocks through a rewarded video instead of score: the success callback clears the lock on
	/// the shared LevelCustomizable, which the matching tile reads in OnGUI, then saves all level
	/// states; the failure callback opens the failed-video popup.
	/// </summary>
	public void OpenBuyPopupLevel(LevelCustomizable levelCustomizable, int levelIndex){
		currentPopup = Instantiate(buyPopup);
		currentPopup.transform.Find("HeadlineText").gameObject.GetComponent<Text>().text = "Unlock";
		currentPopup.transform.Find("InfoText").gameObject.GetComponent<Text>().text = "You really want to \r\n unlock level?";
		currentPopup.transform.Find("BuyButton/TextBuyButton").gameObject.GetComponent<Text>().text = "Watch video";
		currentPopup.transform.Find("BuyButton").gameObject.GetComponent<AnimatedButton>().onClick.AddListener(() => {

			AdManager.Instance.ShowVideoRewarded(
				new AdManager.MyCallbackDeligate(() => {
					levelCustomizable.Buy();
					LevelsManager.Instance.SaveLevelInfo();
				}),
				new AdManager.MyCallbackDeligate(() => {
					SingletonPrefab<PopupManager>.Instance.OpenFailedVideoLoadPopup();
				})
			);

		});
		ShowPopup();
	}

	/// <summary>
	/// Invoked by name, so renaming it breaks the delayed reward.
	/// </summary>
	public void AddMoneyForAction(){
		ScoreManager.AddScore(500);
		OpenAddingMoneySuccessPopup(500);
	}

	public void OpenFreeMoneyPopup(){
		currentPopup = Instantiate(freeMoneyPopup);
		currentPopup.transform.Find("Buttons/FacebookButton").gameObject.GetComponent<AnimatedButton>().onClick.AddListener(() => {
			Application.OpenURL(SingletonPrefab<GameConstructor>.Instance.facebookUrl);
			// Ten seconds after the link opens, AddMoneyForAction credits 500 points and shows the
			// success popup.
			Invoke("AddMoneyForAction", 10f);
		});
		currentPopup.transform.Find("Buttons/TwitterButton").gameObject.GetComponent<AnimatedButton>().onClick.AddListener(() => {
			Application.OpenURL(SingletonPrefab<GameConstructor>.Instance.twitterUrl);
			Invoke("AddMoneyForAction", 10f);
		});
		currentPopup.transform.Find("Buttons/VideoButton").gameObject.GetComponent<AnimatedButton>().onClick.AddListener(() => {
			AdManagerController.FreeMoneyRewardedVideo(1000);
		});
		ShowPopup();
	}

	public void OpenAddingMoneySuccessPopup(int addingMoney){
		currentPopup = Instantiate(addingMoneySuccessPopup);
		currentPopup.transform.Find("InfoText").gameObject.GetComponent<Text>().text = "In your account \r\n will be credited \r\n " + addingMoney + " points";
		ShowPopup();
	}

	public void OpenNeedMoneyPopup(int price){
		currentPopup = Instantiate(needMoneyPopup);
		// Shortfall against the stored score: a price of 800 with 300 points shows You need 500.
		int addMoney = price - PlayerPrefsX.GetInt("playerScore");
		currentPopup.transform.Find("InfoText").gameObject.GetComponent<Text>().text = "You need "+ addMoney + "\r\n additional  points \r\n to purchase it. \r\n Watch video and get 500";
		currentPopup.transform.Find("WatchVideo").gameObject.GetComponent<AnimatedButton>().onClick.AddListener(() => {
			AdManagerController.FreeMoneyRewardedVideo(500);
		});
		ShowPopup();
	}

	public void OpenFailedVideoLoadPopup(){
		currentPopup = Instantiate(failedVideoLoadPopup);
		ShowPopup();
	}

	public void OpenSettingsPopup(){
		currentPopup = Instantiate(settingsPopup);
		ShowPopup();
	}

	public void OpenStartGamePopup(){
		currentPopup = Instantiate(startGamePopup);
		// Reads the index stored by the tile click, so a level must have been chosen first; index
		// 0 shows Level 1 and loads sceneNames[0].
		int indexLevel = PlayerPrefsX.GetInt("levelChoise");
		currentPopup.transform.Find("Headline/Text").gameObject.GetComponent<Text>().text = "Level " + (indexLevel + 1);
		currentPopup.transform.Find("PlayButton").gameObject.GetComponent<AnimatedButton>().onClick.AddListener(() => {
			Transition.LoadLevel(GameConstructor.Instance.sceneNames[indexLevel], 0.5f ,Color.black);
		});
		ShowPopup();
	}

	public void OpenWinGamePopup(int score){
		currentPopup = Instantiate(winGamePopup);
		int indexLevel = PlayerPrefsX.GetInt("levelChoise");

		currentPopup.transform.Find("Level/LevelText").gameObject.GetComponent<Text>().text = "Level " + (indexLevel + 1);
		currentPopup.transform.Find("ScoreText/AmountText").gameObject.GetComponent<Text>().text = score.ToString();

		// Both the garage and repeat buttons add the round's score once before leaving; garage
		// sets the state to PLAY first, while repeat sets REBIRTH after starting the reload.
		currentPopup.transform.Find("BottomButtons/GarageButton").gameObject.GetComponent<AnimatedButton>().onClick.AddListener(() => {
			AdManager.Instance.ShowVideoRewarded();

			GameplayScript.Instance.ChangeState(GameState.PLAY);
			ScoreManager.AddScore(score);
			Transition.LoadLevel("Garage", 0.5f ,Color.black);
		});
		currentPopup.transform.Find("BottomButtons/RepeatButton").gameObject.GetComponent<AnimatedButton>().onClick.AddListener(() => {
			ScoreManager.AddScore(score);
			Transition.LoadLevel(GameConstructor.Instance.sceneNames[indexLevel], 0.5f ,Color.black);
			GameplayScript.Instance.ChangeState(GameState.REBIRTH);
		});
		ShowPopup();
	}

	public void OpenSettingsInGamePopup(){
		currentPopup = Instantiate(settingsInGamePopup);
		// Close and save both return the game to PAUSE, matching the pause popup this one is
		// opened from.
		currentPopup.transform.Find("CloseButton").gameObject.GetComponent<Button>().onClick.AddListener(() => {
			GameplayScript.Instance.ChangeState(GameState.PAUSE);
		});
		currentPopup.transform.Find("SaveButton").gameObject.GetComponent<AnimatedButton>().onClick.AddListener(() => {
			GameplayScript.Instance.ChangeState(GameState.PAUSE);
		});
		ShowPopup();
	}

	public void OpenPausePopup(){
		currentPopup = Instantiate(pauseGamePopup);
		// Captured once when the popup opens, so repeat reloads the level chosen at that time.
		int indexLevel = PlayerPrefsX.GetInt("levelChoise");
		currentPopup.transform.Find("BottomButtons/GarageButton").gameObject.GetComponent<AnimatedButton>().onClick.AddListener(() => {
			AdManager.Instance.ShowVideoRewarded();

			GameplayScript.Instance.ChangeState(GameState.PLAY);
			Transition.LoadLevel("Garage", 0.5f ,Color.black);
		});
		currentPopup.transform.Find("BottomButtons/SettingsButton").gameObject.GetComponent<AnimatedButton>().onClick.AddListener(OpenSettingsInGamePopup);
		currentPopup.transform.Find("BottomButtons/RepeatButton").gameObject.GetComponent<AnimatedButton>().onClick.AddListener(() => {
			GameplayScript.Instance.ChangeState(GameState.PLAY);
			Transition.LoadLevel(GameConstructor.Instance.sceneNames[indexLevel], 0.5f ,Color.black);
		});
		currentPopup.transform.Find("CloseButtons").gameObject.GetComponent<Button>().onClick.AddListener(() => {
			// Closing resumes play without loading a scene.
			GameplayScript.Instance.ChangeState(GameState.PLAY);
		});
		ShowPopup();

	}

	private void ShowPopup(){
		currentPopup.SetActive(true);
		// Scale starts at zero, and SetParent with worldPositionStays false keeps the prefab's
		// local layout under the Canvas before Popup.Open runs.
		currentPopup.transform.localScale = Vector3.zero;
		currentPopup.transform.SetParent(m_canvas.transform, false);
		currentPopup.GetComponent<Popup>().Open();
	}

}
