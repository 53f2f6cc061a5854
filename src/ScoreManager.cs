/*
 * Keeps the score under playerScore, seeding zero if missing, shows it each GUI pass, and offers
 * static add and spend helpers.
 */
using UnityEngine;
using UnityEngine.UI;
using CyneVik.GameConstructor;

public class ScoreManager : MonoBehaviour {

	public static ScoreManager Instance;

	public Text playerScore;

	void Awake(){
		Instance = this;
	}

	void Start () {
		if(!PlayerPrefsX.HasKey("playerScore")){
			PlayerPrefsX.SetInt("playerScore", 0);
		}
	}

	void OnGUI(){
		if(playerScore != null){
			playerScore.text = PlayerPrefsX.GetInt("playerScore").ToString();
		}

	}

	public static bool AddScore(int score){
		int oldScore = PlayerPrefsX.GetInt("playerScore");
		int newScore = oldScore + score;
		PlayerPrefsX.SetInt("playerScore", newScore);
		return true;
	}

	/// <summary>
	/// Spends only when affordable: with 300 points, ClaimScore(500) returns false and leaves 300;
	/// with 800 points it stores 300 and returns true.
	/// </summary>
	public static bool ClaimScore(int score){
		int oldScore = PlayerPrefsX.GetInt("playerScore");
		if(oldScore >= score){
			oldScore -= score;
			PlayerPrefsX.SetInt("playerScore", oldScore);
			return true;
		}
		return false;
	}
}
