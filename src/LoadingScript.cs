/*
 * Shows a loading screen while the Level1 scene loads asynchronously: a coroutine copies the load
 * progress into a field every frame, and OnGUI draws the background, a percentage label and a bar
 * whose filled width scales with that progress.
 */
using UnityEngine;
using System.Collections;

public class LoadingScript : MonoBehaviour {


	public Texture backgroundBar;
	public Texture lineBar;
	public Texture bg;

	private float defaultResolutionHeight ; 
	private float defaultFontSize ;
	private float progress;

	// Use this for initialization
	void Start () {

		defaultResolutionHeight = 480 ; 
		defaultFontSize = 46 ;

		StartCoroutine("_Start");
	}

	IEnumerator _Start() {
		AsyncOperation async = Application.LoadLevelAsync("Level1");
		 while (!async.isDone) {
            progress = async.progress;
			yield return true;
		 }
	}
	
	void OnGUI () {

		// Font size scales with screen height against a 480 reference: at 960 pixels high,
		// 960/480*46 gives 92.
		GUI.skin.label.fontSize = Mathf.RoundToInt ( ( Screen.height / defaultResolutionHeight ) * defaultFontSize );

		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), bg, ScaleMode.StretchToFill);
	
		// Integer division sets the rows: at 480 high, 480/20*16 places the label at 384.
		GUI.Label(new Rect(Screen.width / 2 - 50, Screen.height / 20 * 16,200, 100), "Loading... " + Mathf.RoundToInt(progress *100) + "%");
		GUI.DrawTexture(new Rect(20, Screen.height / 20 * 19, Screen.width - 40, 20), backgroundBar, ScaleMode.StretchToFill);
		GUI.DrawTexture(new Rect(20, Screen.height / 20 * 19, (Screen.width - 40) * progress, 20), lineBar, ScaleMode.StretchToFill);
	}

	void Update() {
		if (Input.GetKey(KeyCode.Escape)) {
			return;
		}
	}

}
