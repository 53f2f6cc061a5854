/*
 * Keeps one LevelCustomizable per scene name in GameConstructor, restores their lock state from
 * PlayerPrefsX, and spawns one tile per level under levelContainer that holds a reference to the
 * same object. Because the tiles and the unlock popup share these objects, changing one in place
 * and calling SaveLevelInfo through the static Instance updates both the view and the stored
 * state.
 */
using UnityEngine;
using CyneVik.GameConstructor;

public class LevelsManager : MonoBehaviour {

	public static LevelsManager Instance;


	[HideInInspector]
	public LevelCustomizable[] levelsInfo;
	public GameObject levelContainer;
	public GameObject levelPrefab;

	void Awake(){
		Instance = this;
	}

	void Start () {
		LoadLevelInfo();
		
		if(levelsInfo == null || levelsInfo.Length != SingletonPrefab<GameConstructor>.Instance.sceneNames.Length) {
			InitLevels();
		}

		for (int i = 0; i < SingletonPrefab<GameConstructor>.Instance.sceneNames.Length; i++) {
			GameObject level = Instantiate(levelPrefab);
			level.GetComponent<LevelItemPrefab>().IndexLevel = i;
			level.GetComponent<LevelItemPrefab>().LevelCustomizable = levelsInfo[i];
			level.transform.SetParent(levelContainer.transform);
		}
	}

	private void InitLevels(){
		levelsInfo = new LevelCustomizable[SingletonPrefab<GameConstructor>.Instance.sceneNames.Length];

		// Needs at least one scene name, since level 0 is written directly; level 0 starts
		// unlocked whether or not godmode is on.
		levelsInfo[0] = new LevelCustomizable(false);
		for (int i = 1; i < SingletonPrefab<GameConstructor>.Instance.sceneNames.Length; i++) {
			if(SingletonPrefab<GameConstructor>.Instance.godmode){
				levelsInfo[i] = new LevelCustomizable(false);
			}
			else
				levelsInfo[i] = new LevelCustomizable(true);
		}
	}

	public void SaveLevelInfo(){
		bool[] saveInfo = new bool[levelsInfo.Length];

		for (int i = 0; i < levelsInfo.Length; i++) {
			// Stored as unlocked flags, the inverse of locked, so the loader negates them back.
			saveInfo[i] = levelsInfo[i].locked == false;
		}

		PlayerPrefsX.SetBoolArray("openingLevels", saveInfo);
	}

	public void LoadLevelInfo(){
		InitLevels();
		bool[] saveInfo = PlayerPrefsX.GetBoolArray("openingLevels", false, levelsInfo.Length);

		for (int i = 0; i < saveInfo.Length; i++) {
			if(i == 0) {
				// Level 0 stays playable whatever was saved.
				levelsInfo[i].locked = false;
			}
			else if(SingletonPrefab<GameConstructor>.Instance.godmode) {
				levelsInfo[i].locked = false;
			}
			else {
				levelsInfo[i].locked = saveInfo[i] == false;
			}
		}
	}

}
