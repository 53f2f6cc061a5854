/*
 * Sets up the main menu: it fixes frame rate and screen sleep, writes default music, sound and
 * control settings on first launch, and exposes button handlers for quitting, control type, push
 * notifications and loading the Garage scene.
 */
using UnityEngine;
using CyneVik.GameConstructor;
using TrafficRacer;

public class MenuScript : MonoBehaviour
{

	void Start ()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		QualitySettings.vSyncCount = 0;  // VSync must be disabled
		// The 60 fps target only takes effect because VSync was switched off just above.
		Application.targetFrameRate = 60;

		// If file with name "godmode" exists on sdcard then the application will launch in godmode
		if(System.IO.File.Exists("/sdcard/godmode")){
			SingletonPrefab<GameConstructor>.Instance.godmode = true;
			PlayerPrefsX.SetInt("playerScore", 999999999);
		}

		
		// Default music enabled
		if (!PlayerPrefsX.HasKey("music_on")){
			PlayerPrefsX.SetInt("music_on", 1);
			BackgroundMusicManager.Instance.SetMenuMusic();
		}

		// Each default is written only when its key is missing, so a value the player changed
		// later survives restarts; the sound flag 1 becomes full listener volume.
		if (!PlayerPrefsX.HasKey("sound_on")){
			PlayerPrefsX.SetInt("sound_on", 1);
			AudioListener.volume = PlayerPrefsX.GetInt("sound_on");
		}

		if (!PlayerPrefsX.HasKey("isTouchControl")){
			PlayerPrefsX.SetBool("isTouchControl", true);
		}


		
	}


	public void QuitGame()
	{
		Application.Quit();
	}

	void Update(){
		if (Input.GetKeyDown(KeyCode.Escape)) {
			QuitGame();
		}
	}


	public void SetTouchControl(){
		PlayerPrefsX.SetBool("isTouchControl", true);
	}
	
	public void SetTiltControl(){
		PlayerPrefsX.SetBool("isTouchControl", false);
	}

	public void SetPushNotification(bool isPush){
		PlayerPrefsX.SetBool("enabledPushNotification", isPush);
	}


	
 	//Start game button
	public void StartGame()
	{
		Application.LoadLevel("Garage");
	}

}
