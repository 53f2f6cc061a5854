/*
 * Drives the example scene by scene through GameTest's Host commands, one test per job, and checks
 * the results through PlayerPrefsX keys, scene names, UI text and component state. Each test
 * starts in Menu with empty prefs and no rewarded video, so it must set up its own points,
 * unlocked levels or purchases, usually by seeding playerScore and then using Buy. Waits after
 * each load let start-up code run before anything is read. Tests built on timers wait once just
 * under a threshold and once just over it to pin the threshold down.
 */
using System;
using System.Linq;
using UnityEngine;
using CyneVik.GameConstructor;
using TrafficRacer;
using Xunit;

/// <summary>One test per job of the game.</summary>
public class JobTests : GameTest {

    /// <summary>
    /// The defaults are asserted before any command runs, so the Menu must write them during its
    /// own start-up.
    /// </summary>
    [Fact]
    public void MenuSetsDefaultsStartsTheGarageAndQuitsOnEscape() {
        Assert.Equal(1, PlayerPrefsX.GetInt("music_on"));
        Assert.Equal(1, PlayerPrefsX.GetInt("sound_on"));
        Assert.True(PlayerPrefsX.GetBool("isTouchControl"));
        Run("key Escape");
        Assert.True(Engine.quit);
        Run("click Canvas/StartButton");
        Assert.Equal("Garage", Engine.sceneName);
    }

    [Fact]
    public void OneMusicManagerKeepsMenuMusicAndPicksGameMusicForADrive() {
        // The manager and its AudioSource are captured in Menu and compared after two scene loads,
        // so a second manager or a replaced instance fails the test.
        BackgroundMusicManager music = BackgroundMusicManager.Instance;
        AudioSource source = music.GetComponent<AudioSource>();
        Run("load Garage", "wait 0.02");
        Assert.Single(UnityEngine.Object.FindObjectsOfType<BackgroundMusicManager>());
        Assert.Same(music, BackgroundMusicManager.Instance);
        Assert.Equal("MenuMusic", source.clip.name);
        Run("load Level1", "wait 0.02");
        // StartsWith accepts any clip whose name begins with DriveMusic, so the check does not
        // depend on which track is picked.
        Assert.StartsWith("DriveMusic", source.clip.name);
        Assert.Equal(1, source.volume);
        // FadeOut must take the volume from 1 to exactly 0 within 2.5 seconds.
        music.FadeOut();
        Run("wait 2.5");
        Assert.Equal(0, source.volume);
    }

    [Fact]
    public void SettingsTogglesAndMenuStoreControlAndPushNotification() {
        Run("click Canvas/SettingsButton", "click Canvas/SettingsPopup(Clone)/ControlType/ControlTiltButton", "click Canvas/SettingsPopup(Clone)/PushNotification");
        Assert.False(PlayerPrefsX.GetBool("isTouchControl"));
        // GetBool is given a default of true, so the assertion passes only if the key was written
        // as false.
        Assert.False(PlayerPrefsX.GetBool("enabledPushNotification", true));
        // Closing and reopening the popup shows that the new instance restores the tilt choice
        // from what was saved.
        Run("click Canvas/SettingsPopup(Clone)/CloseButton", "click Canvas/SettingsButton");
        Assert.True(Find("Canvas/SettingsPopup(Clone)/ControlType/ControlTiltButton").GetComponent<UnityEngine.UI.Toggle>().isOn);
        // Both settings are then turned back on directly through MenuScript.
        Run("call Menu MenuScript.SetTouchControl", "call Menu MenuScript.SetPushNotification true");
        Assert.True(PlayerPrefsX.GetBool("isTouchControl"));
        Assert.True(PlayerPrefsX.GetBool("enabledPushNotification"));
    }

    [Fact]
    public void WalletStartsAtZeroAndShowsWhatIsAdded() {
        Run("load Garage", "wait 0.02");
        Assert.Equal("0", Text("Canvas/ScoreText"));
        ScoreManager.AddScore(70);
        // The label shows 70 only after a wait, so it is refreshed on a later frame rather than
        // inside AddScore.
        Run("wait 0.02");
        Assert.Equal("70", Text("Canvas/ScoreText"));
    }

    [Fact]
    public void BuyingChargesAppliesAndSavesOnlyWithEnoughPoints() {
        PlayerPrefsX.SetInt("playerScore", 200);
        Run("load Garage", "wait 0.1");
        CarCustomizable car = Find("Car").GetComponent<CarCustomizable>();
        // With 200 points the 300 purchase is refused: the score stays 200 and colour 1 stays
        // LOCKED.
        Buy("Color 1 300");
        Assert.Equal(200, Score());
        Assert.Equal(StatusDetail.LOCKED, car.GetArrayStatusColors()[1]);
        // The purchases of 150 and 50 spend exactly 200, leaving 0. Colour 1 turns the material
        // red and becomes ACTIVE.
        Buy("Color 1 150");
        Buy("Wheel 2 50");
        Assert.Equal(0, Score());
        Assert.Equal(Color.red, car.mainMaterial.color);
        Assert.Equal(StatusDetail.ACTIVE, car.GetArrayStatusColors()[1]);
        // Reloading Garage rebuilds the car from saved prefs. The Offroad texture and the height
        // of 0.12, to three decimals, show that the wheel purchase was saved.
        Run("load Garage", "wait 0.1");
        Assert.Equal("Offroad", TireTexture(Find("Car")));
        Assert.Equal(0.12f, Find("Car").transform.position.y, 3);
    }

    [Fact]
    public void CameraEasesToAPartViewAndGivesMouseOrbitBack() {
        // Targeting Hood eases the camera toward the part over the one-second wait, and MouseOrbit
        // stays off while that view is held.
        Run("load Garage", "wait 0.02", "call Camera GarageCameraManager.Target Hood", "wait 1");
        Transform camera = Find("Camera").transform;
        Assert.False(camera.GetComponent<MouseOrbit>().enabled);
        // The camera only has to be within 2 units of this point, not exactly on it.
        Assert.True(Vector3.Distance(camera.position, new Vector3(0, 1.2f, 0.5f)) < 2);
        // Targeting Front turns MouseOrbit back on at once, with no wait.
        Run("call Camera GarageCameraManager.Target Front");
        Assert.True(camera.GetComponent<MouseOrbit>().enabled);
    }

    [Fact]
    public void GarageResetsTimeCreatesTheWalletAndEscapesToTheMenu() {
        // Prefs are cleared and time is stopped first, so the Garage load itself must restore
        // timeScale to 1 and create the playerScore key.
        PlayerPrefs.DeleteAll();
        Time.timeScale = 0;
        Run("load Garage", "wait 0.02");
        Assert.Equal(1, Time.timeScale);
        Assert.True(PlayerPrefsX.HasKey("playerScore"));
        Assert.Equal("MenuMusic", BackgroundMusicManager.Instance.GetComponent<AudioSource>().clip.name);
        Run("key Escape");
        Assert.Equal("Menu", Engine.sceneName);
    }

    [Fact]
    public void LockedLevelUnlocksAfterTheVideoAndAnOpenOneStarts() {
        // The second level starts locked, so clicking it opens the buy popup.
        Run("load Garage", "wait 0.1", "click Canvas/Levels/LevelItem(Clone)[1]");
        AdManager.Instance.videoReady = true;
        Run("click Canvas/BuyPopup(Clone)/BuyButton");
        // Only the second flag becomes true. GetBoolArray is given a default of false and a length
        // of 3.
        Assert.Equal(new[] { true, true, false }, PlayerPrefsX.GetBoolArray("openingLevels", false, 3));
        Assert.True(Find("Canvas/Levels/LevelItem(Clone)[1]/UnlockPart").activeSelf);
        // Now that the level is open, the same click opens the start popup instead, and Play loads
        // Level2.
        Run("click Canvas/Levels/LevelItem(Clone)[1]");
        Assert.Equal("Level 2", Text("Canvas/StartGamePopup(Clone)/Headline/Text"));
        Run("click Canvas/StartGamePopup(Clone)/PlayButton");
        Assert.Equal("Level2", Engine.sceneName);
    }

    [Fact]
    public void LoadingScreenDrawsProgressThenLoadsLevel1() {
        Run("load Loading", "wait 0.5");
        // After 0.5 s the single GUI label must show between 30% and 59%, because the pattern
        // allows a first digit of 3 to 5.
        Assert.Matches(@"^Loading\.\.\. [3-5]\d%$", GUI.labels.Single());
        Run("wait 0.6");
        Assert.Equal("Level1", Engine.sceneName);
    }

    [Fact]
    public void DriveUsesTheBoughtCarAndCreditsTheResult() {
        // The 300 points pay for three purchases of 100 each: colour 2, wheel 1 and part 1.
        PlayerPrefsX.SetInt("playerScore", 300);
        Run("load Garage", "wait 0.1");
        Buy("Color 2 100");
        Buy("Wheel 1 100");
        Buy("Part 1 100");
        // Level1 must apply the saved colour, tyres and part to the player car it spawns.
        Run("load Level1", "wait 1.1");
        GameObject player = GameplayScript.Instance.player;
        CarCustomizable car = player.GetComponent<CarCustomizable>();
        Assert.Equal(StatusDetail.ACTIVE, car.GetArrayStatusColors()[2]);
        Assert.Equal("Sport", TireTexture(player));
        Assert.True(car.parts[1].upgradedGameObject.activeSelf);
        Assert.Equal("01:19", Text("Canvas/TimePanel/TimeText"));
        // Setting currentTime to 1 lets the timer run out within the 2.6 s wait, after which the
        // win popup shows the amount earned.
        GameplayScript.Instance.currentTime = 1;
        Run("wait 2.6");
        int score = int.Parse(Text("Canvas/WinGamePopup(Clone)/ScoreText/AmountText"));
        Assert.True(score > 0);
        Run("click Canvas/WinGamePopup(Clone)/BottomButtons/GarageButton");
        Assert.Equal("Garage", Engine.sceneName);
        // All 300 points were spent before the drive, so after returning to Garage the wallet
        // equals exactly the amount shown.
        Assert.Equal(score, Score());
    }

    [Fact]
    public void PauseHidesTheHudStopsTheCarAndResumes() {
        Run("load Level1", "wait 0.1", "click Canvas/PauseButton");
        GameplayScript game = GameplayScript.Instance;
        // Pausing sets PAUSE, hides the pause button and disables the car controller.
        Assert.Equal(GameState.PAUSE, game.currentState);
        Assert.False(game.pauseButton.gameObject.activeSelf);
        Assert.False(game.carController.enabled);
        // Opening and closing the in-game settings from the pause popup must leave the state at
        // PAUSE.
        Run("click Canvas/PauseGamePopup(Clone)/BottomButtons/SettingsButton", "click Canvas/SettingsInGamePopup(Clone)/CloseButton");
        Assert.Equal(GameState.PAUSE, game.currentState);
        Run("click Canvas/PauseGamePopup(Clone)/CloseButtons");
        Assert.Equal(GameState.PLAY, game.currentState);
        Assert.True(game.timePanel.activeSelf);
        Assert.True(game.carController.enabled);
    }

    [Fact]
    public void RoadTileMovesAheadAndFallingBehindEndsTheDrive() {
        Run("load Level1", "wait 0.1");
        Transform player = GameplayScript.Instance.player.transform;
        // Moving the player to z 51 makes the Level3 road tile jump ahead to z 150.
        player.position = new Vector3(0, 0, 51);
        Run("wait 0.02");
        Assert.Equal(150, Find("Level3/Road").transform.position.z);
        // Putting the player back at the origin leaves it behind the road, and within 0.02 s the
        // state becomes DEATH.
        player.position = Vector3.zero;
        Run("wait 0.02");
        Assert.Equal(GameState.DEATH, GameplayScript.Instance.currentState);
    }

    [Fact]
    public void TrafficAppearsAheadAndIsRemovedOnceLeftBehind() {
        // The 2.1 s wait gives the emitter time to spawn its first car more than 50 units ahead of
        // the player.
        Run("load Level1", "wait 2.1");
        Transform player = GameplayScript.Instance.player.transform;
        Transform traffic = Find("Traffic/Emitter").transform.GetChild(0);
        Assert.True(traffic.position.z > player.position.z + 50);
        // Placing the player 21 units past the car removes it. Unity's overloaded == makes a
        // destroyed Transform compare equal to null.
        player.position = new Vector3(0, 0, traffic.position.z + 21);
        Run("wait 0.02");
        Assert.True(traffic == null);
    }

    [Fact]
    public void FreePointsFromSharingAndRewardedVideos() {
        // The share reward arrives between 9.9 and 10.1 seconds after the Facebook click: the
        // score is 0 first, then 500.
        Run("load Garage", "wait 0.1", "click Canvas/FreeMoneyButton", "click Canvas/FreeMoneyPopup(Clone)/Buttons/FacebookButton", "wait 9.9");
        Assert.Equal(0, Score());
        Run("wait 0.2");
        Assert.Equal(500, Score());
        // The constructor left videoReady false, so the video button adds nothing and opens
        // FailedVideoLoadPopup instead.
        Run("click Canvas/FreeMoneyButton", "click Canvas/FreeMoneyPopup(Clone)/Buttons/VideoButton");
        Assert.Equal(500, Score());
        Assert.True(Find("Canvas/FailedVideoLoadPopup(Clone)").activeSelf);
        AdManager.Instance.videoReady = true;
        // With 500 points and a price of 900, the popup says 400 are missing. Watching the video
        // adds 500 more, for a total of 1000.
        Run("call PopupManager PopupManager.OpenNeedMoneyPopup 900");
        Assert.StartsWith("You need 400", Text("Canvas/NeedMoneyPopup(Clone)/InfoText"));
        Run("click Canvas/NeedMoneyPopup(Clone)/WatchVideo");
        Assert.Equal(1000, Score());
    }

    [Fact]
    public void UtilsBoundsBase64AndRandomHelpers() {
        GameObject parent = new GameObject("Parent");
        // Two children at x 0 and x 4, each with a renderer of size 2, span x -1 to 5. That gives
        // a centre of 2 and a width of 6. The empty child has no renderer and must not widen the
        // bounds.
        foreach (float x in new[] { 0f, 4f }) {
            GameObject child = new GameObject("Child");
            child.transform.SetParent(parent.transform);
            child.transform.position = new Vector3(x, 0, 0);
            child.AddComponent<MeshRenderer>().size = new Vector3(2, 2, 2);
        }
        new GameObject("Empty").transform.SetParent(parent.transform);
        Bounds bounds = Utils.GetBoundsByParent(parent);
        Assert.Equal(2, bounds.center.x);
        Assert.Equal(6, bounds.size.x);
        // Whatever ToBase64 returns must decode as non-empty base64.
        Assert.NotEmpty(Convert.FromBase64String(parent.AddComponent<Utils>().ToBase64(new LevelCustomizable(false))));
        // The test requires RandInt over (1, 2) to return 1, so its upper bound is excluded. Rand
        // over (3, 3) returns 3.
        Assert.Equal(1, Utils.RandInt(new Vector2(1, 2)));
        Assert.Equal(3, Utils.Rand(new Vector2(3, 3)));
        Assert.Equal(1, Math.Abs(Utils.RandSign()));
        GameObject[] deck = { parent, new GameObject("A"), new GameObject("B") };
        // The deck is cloned so that its original order stays intact. Comparing the two sorted by
        // name shows that Shuffle keeps the same elements.
        GameObject[] shuffled = (GameObject[])deck.Clone();
        Utils.Shuffle(shuffled);
        Assert.Equal(deck.OrderBy(g => g.name), shuffled.OrderBy(g => g.name));
    }
}
