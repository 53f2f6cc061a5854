/*
 * Runs one timed driving session. Start spawns the saved player car, applies its stored
 * customization, wires its RCC controller and the traffic emitters and destructors to it, and
 * starts a one-second countdown. Each LateUpdate acts on the current GameState: it adds time-based
 * score, banks expired combos and keeps the camera behind the car, while OnGUI writes time, speed,
 * score and combo to the HUD. ChangeState switches to pause, play or rebirth at once, but death is
 * delayed and completed by DeathAction, which banks any combo and opens the result popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CyneVik;
using CyneVik.GameConstructor;

public enum GameState { PLAY, PAUSE, DEATH, REBIRTH };

public class GameplayScript : MonoBehaviour {
    /// <summary>
    /// Guards DeathAction; only a change to REBIRTH sets it back to true.
    /// </summary>
    private bool playerAlive = true;

    public static GameplayScript Instance;

    [Header("Value level")]
    public int multiplierScorePerTime = 3;
    public float timeLeftPerLevel = 80;
    public int numberLanes = 2;
    public float timeLeftPerCombo = 10;

    /// <summary>
    /// Points per combo level: a combo of 3 adds 300 to the score.
    /// </summary>
    private int comboMultiplier = 100;

    [Header("State")]
    public GameState currentState;
    [HideInInspector]
    public GameObject player;

    private int playerCarIndex;
    private List<CarInfo> carsInfo;

    public int currentCombo = 0;
    public float currentScore = 0;
    public float currentTime = 0;

    [Header("GUI")]
    public Button pauseButton;

    public Button leftInputButton;
    public Button rightInputButton;

    public GameObject timePanel;
    public Text timeAmount;
    public GameObject speedPanel;
    public Text speedAmount;
    public GameObject scorePanel;
    public Text scoreAmount;
    public GameObject comboPanel;
    public Text comboAmount;

    [HideInInspector]
    public RCCCarControllerV2 carController;

    /// <summary>
    /// This class only reads it; RecalculateCombo measures combo expiry from it.
    /// </summary>
    public float timeLastCombo = 0;

    private void Awake() {
        // Set in Awake so that other scripts' Start methods can already use Instance.
        Instance = this;
    }

    // Use this for initialization
    void Start() {

        InitPlayer();

        // Must follow InitPlayer, because it hands the newly created player object to the traffic
        // scripts.
        InitDestructEmit();
        InitPauseButton();

        TrafficRacer.BackgroundMusicManager.Instance.SetGameMusic();

        comboPanel.SetActive(false);
        comboAmount.text = "x0";

        currentState = GameState.PLAY;
        currentScore = 0;
        currentCombo = 0;

        // Rounds up to whole seconds: 80 stays 80, and 79.2 would become 80.
        currentTime = Mathf.CeilToInt(timeLeftPerLevel);

        // The first tick comes one second after start and then one every second; each tick takes
        // one second off currentTime.
        InvokeRepeating("CountdownTimer", 1.00f, 1.00f);
    }

    private GameObject CreatePlayerCar(int index) {
        return Instantiate(GameConstructor.Instance.playerCars[index], Vector3.zero, Quaternion.identity);
    }

    private void InitPlayer() {
        // Falls back to car 0 when no selection is saved.
        playerCarIndex = PlayerPrefsX.GetInt("playerSelectedCar", 0);
        player = CreatePlayerCar(playerCarIndex);

        carsInfo = PlayerCarsManager.Instance.LoadInfoCar();
        PlayerCarsManager.ApplyPartToCar(player.GetComponent<CarCustomizable>(), carsInfo, playerCarIndex);

        // Update player position y
        player.GetComponent<CarCustomizable>().UpdateCarVerticalPositionInGarage();

        carController = player.GetComponentInChildren<RCCCarControllerV2>();
        carController.enabled = true;

        // The controller gets the first child of each named wheel anchor, so every anchor must
        // already hold a mesh at this point.
        carController.FrontLeftWheelTransform = MyUtils.GetChildGameObject(player, "Wheel_FL").transform.GetChild(0);
        carController.FrontRightWheelTransform = MyUtils.GetChildGameObject(player, "Wheel_FR").transform.GetChild(0);
        carController.RearLeftWheelTransform = MyUtils.GetChildGameObject(player, "Wheel_RL").transform.GetChild(0);
        carController.RearRightWheelTransform = MyUtils.GetChildGameObject(player, "Wheel_RR").transform.GetChild(0);

        carController.CreateWheelColliders();
        carController.leftArrowUI = leftInputButton.gameObject.GetComponent<RCCUIController>();
        carController.rightArrowUI = rightInputButton.gameObject.GetComponent<RCCUIController>();
        carController.gameObject.GetComponent<Rigidbody>().useGravity = true;
        // Accelerometer steering is used whenever the isTouchControl preference is false.
        carController.useAccelerometerForSteer = !PlayerPrefsX.GetBool("isTouchControl");
    }

    private void InitDestructEmit() {

        foreach (DestructorCarTraffic destructorCarTraffic in FindObjectsOfType<DestructorCarTraffic>()) {
            destructorCarTraffic.player = this.player;
        }

        foreach (EmitterCarTraffic emitterCarTraffic in FindObjectsOfType<EmitterCarTraffic>()) {
            emitterCarTraffic.player = this.player;
        }
    }

    private void InitPauseButton() {
        // Clearing first keeps repeated calls from stacking handlers.
        pauseButton.onClick.RemoveAllListeners();
        pauseButton.onClick.AddListener(() => {
            // PLAY switches to pause; any other state, DEATH included, switches to PLAY.
            if (currentState == GameState.PLAY) {
                ChangeState(GameState.PAUSE);
            } else {
                ChangeState(GameState.PLAY);
            }
        });
    }

    // Update is called once per frame
    void Update() {

        // for elements that it require updation every frame
        if (Input.GetKeyDown(KeyCode.Escape)) {
            return;
        }
    }

    private void LateUpdate() {
        switch (currentState) {
            case GameState.PLAY:
                // Time scale is reset to 1 while playing or reviving; PAUSE and DEATH leave it as
                // other code set it.
                Time.timeScale = 1;
                UpdateCamera();
                RecalculateScore();
                RecalculateCombo();
                break;
            case GameState.PAUSE:
                UpdateCamera();
                break;
            case GameState.DEATH:
                UpdateCamera();
                break;
            case GameState.REBIRTH:
                Time.timeScale = 1;
                break;
        }
    }

    void OnGUI() {
        switch (currentState) {
            case GameState.PLAY:
                #region update data gui

                // Shows minutes and seconds from the remaining seconds: 80 displays as 01:20.
                timeAmount.text = string.Format("{0:00}:{1:00}", Mathf.FloorToInt(currentTime / 60), (currentTime % 60));
                speedAmount.text = Mathf.Round(carController.speed) + " km/h";
                scoreAmount.text = Mathf.RoundToInt(currentScore).ToString();

                if (currentCombo > 0) {
                    comboPanel.SetActive(true);
                    comboAmount.text = "x" + currentCombo;
                } else {
                    comboPanel.SetActive(false);
                    comboAmount.text = "x0";
                }

                #endregion
                break;
            case GameState.PAUSE:
                break;
            case GameState.DEATH:
                break;
        }
    }

    private void UpdateCamera() {
        // Keeps the camera's x and y and holds it 8 units behind the player along z.
        Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, player.transform.position.z - 8.0f);
    }

    // Toggle visibility HUD
    private void ToggleVisibleHUD(bool active) {

        pauseButton.gameObject.SetActive(active);
        timePanel.SetActive(active);
        scorePanel.SetActive(active);
        speedPanel.SetActive(active);
        // The combo panel comes back only if a combo is running.
        comboPanel.SetActive(active && currentCombo != 0);

        player.GetComponent<RCCCarControllerV2>().enabled = active;
        // The arrow buttons appear only when isTouchControl is false, which is the same condition
        // that turns on accelerometer steering.
        leftInputButton.gameObject.SetActive(active && !PlayerPrefsX.GetBool("isTouchControl"));
        rightInputButton.gameObject.SetActive(active && !PlayerPrefsX.GetBool("isTouchControl"));
    }

    private void RecalculateScore() {
        // Score grows with time played: at 3 points per second, 10 seconds add 30.
        currentScore += Time.deltaTime * multiplierScorePerTime;
    }

    private void RecalculateCombo() {
        // A combo is banked once more than timeLeftPerCombo seconds pass after timeLastCombo: with
        // the default 10, a combo of 2 last hit at 30 s adds 200 points just after 40 s and then
        // resets.
        if (currentCombo > 0 && Time.timeSinceLevelLoad - timeLastCombo > timeLeftPerCombo) {
            AddComboScore(currentCombo);
            currentCombo = 0;
        }
    }

    // Decrease timer
    void CountdownTimer() {
        currentTime--;
        // Stopping every Invoke ends the countdown, and the state change then schedules
        // DeathAction.
        if (currentTime <= 0) {
            CancelInvoke();
            ChangeState(GameState.DEATH);
        }
    }

    // Add combo score to final score
    public void AddComboScore(int combo) {
        currentScore += combo * comboMultiplier;
    }

    private void PausePlayerSound() {
        foreach (AudioSource audioSource in player.GetComponentsInChildren<AudioSource>()) {
            audioSource.Pause();
        }
    }

    private void ResumePlayerSound() {
        foreach (AudioSource audioSource in player.GetComponentsInChildren<AudioSource>()) {
            audioSource.UnPause();
        }
    }

    // Change state game
    public void ChangeState(GameState state) {
        // A repeated PAUSE still gets through, so the HUD is hidden and the pause popup opens
        // again; any other repeated state is ignored.
        if (currentState != state || (currentState == GameState.PAUSE && state == GameState.PAUSE)) {

            if (state == GameState.DEATH) {
                // currentState stays unchanged for 1.5 seconds, until DeathAction sets it to
                // DEATH.
                CancelInvoke();
                Invoke("DeathAction", 1.5f);
            } else {

                currentState = state;
                if (currentState == GameState.PAUSE) {

                    ToggleVisibleHUD(false);
                    PausePlayerSound();

                    PopupManager.Instance.OpenPausePopup();
                } else if (currentState == GameState.REBIRTH) {
                    // Rebirth revives the player and starts the countdown again, which death
                    // cancelled.
                    playerAlive = true;
                    CancelInvoke();
                    InvokeRepeating("CountdownTimer", 1.00f, 1.00f);
                    PausePlayerSound();
                    ToggleVisibleHUD(false);
                } else {
                    ResumePlayerSound();
                    ToggleVisibleHUD(true);

                    // Read again on every resume, so a control setting changed while paused takes
                    // effect.
                    player.GetComponent<RCCCarControllerV2>().useAccelerometerForSteer = !PlayerPrefsX.GetBool("isTouchControl");
                }
            }
        }
    }

    // When player are killed by trafic
    public void DeathAction() {

        // playerAlive makes this run once a life. It is also reached from the level bounds check on
        // every physics step.
        if (playerAlive) {
            playerAlive = false;
            currentState = GameState.DEATH;
            PausePlayerSound();
            ToggleVisibleHUD(false);

            // Add combo with current score because game over
            if (currentCombo > 0) {
                // Unbanked combo points count toward the final score.
                AddComboScore(currentCombo);
            }

            PopupManager.Instance.OpenWinGamePopup(Mathf.RoundToInt(currentScore));
        }
    }
}
