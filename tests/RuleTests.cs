/*
 * Checks the rules under the jobs by calling ScoreManager, LevelsManager, GameplayScript and
 * CarCustomizable directly instead of clicking through screens. Each test sets the state it needs
 * and uses short waits so that timers and frame updates can run.
 */
using System.Linq;
using UnityEngine;
using CyneVik.GameConstructor;
using Xunit;

/// <summary>The rules that the jobs rest on: wallet, level flags, drive states, combo, cancel and reset.</summary>
public class RuleTests : GameTest {

    [Fact]
    public void ClaimScoreFailsWhenShortAndSucceedsOnTheExactPrice() {
        // With 99 points, a claim of 100 fails and leaves 99, while a claim of exactly 99 succeeds
        // and leaves 0.
        PlayerPrefsX.SetInt("playerScore", 99);
        Assert.False(ScoreManager.ClaimScore(100));
        Assert.Equal(99, Score());
        Assert.True(ScoreManager.ClaimScore(99));
        Assert.Equal(0, Score());
    }

    [Fact]
    public void SavedLevelFlagsKeepLevelOneOpenAndGodmodeOpensAll() {
        // Saved flags of false, false, true load as locked flags of false, true, false, so level
        // one reads as open even though its flag is false.
        PlayerPrefsX.SetBoolArray("openingLevels", new[] { false, false, true });
        Run("load Garage", "wait 0.02");
        Assert.Equal(new[] { false, true, false }, LevelsManager.Instance.levelsInfo.Select(l => l.locked));
        GameConstructor.Instance.godmode = true;
        LevelsManager.Instance.LoadLevelInfo();
        Assert.All(LevelsManager.Instance.levelsInfo, l => Assert.False(l.locked));
    }

    [Fact]
    public void DeathComesAfterOneAndAHalfSecondsAndRunsOnceALife() {
        Run("load Level1", "wait 0.1");
        GameplayScript game = GameplayScript.Instance;
        // DEATH takes effect between 1.4 and 1.6 s after it is requested.
        game.ChangeState(GameState.DEATH);
        Run("wait 1.4");
        Assert.Equal(GameState.PLAY, game.currentState);
        Run("wait 0.2");
        Assert.Equal(GameState.DEATH, game.currentState);
        // Calling DeathAction again after death still leaves a single popup.
        game.DeathAction();
        Run("wait 0.02");
        Assert.Single(Find("Canvas").GetComponentsInChildren<Popup>());
        // After REBIRTH and PLAY the timer runs again and reads 79 after 1.1 s. A second death in
        // this new life adds a second popup.
        game.ChangeState(GameState.REBIRTH);
        game.ChangeState(GameState.PLAY);
        Run("wait 1.1");
        Assert.Equal(79, game.currentTime);
        game.ChangeState(GameState.DEATH);
        Run("wait 1.6");
        Assert.Equal(2, Find("Canvas").GetComponentsInChildren<Popup>().Length);
    }

    [Fact]
    public void ComboIsCashedInOnlyAfterTimeLeftPerCombo() {
        Run("load Level1", "wait 0.1");
        GameplayScript game = GameplayScript.Instance;
        // A combo of 3 is cashed in between 9.9 and 10.1 s after timeLastCombo. It adds at least
        // 300 to the score and resets the combo to 0.
        game.currentCombo = 3;
        game.timeLastCombo = Time.timeSinceLevelLoad;
        Run("wait 9.9");
        Assert.Equal(3, game.currentCombo);
        float score = game.currentScore;
        Run("wait 0.2");
        Assert.Equal(0, game.currentCombo);
        Assert.True(game.currentScore - score >= 300);
    }

    [Fact]
    public void CancelPutsBackTheAppliedWheelsColorAndParts() {
        Run("load Garage", "wait 0.1");
        CarCustomizable car = Find("Car").GetComponent<CarCustomizable>();
        // Colour 1, wheels 1 and part 0 are applied. Colour 2, wheels 2 and part 1 are only
        // previewed, so cancelling restores red, Sport, part 0 upgraded and part 1 not upgraded.
        car.SetupColor(1);
        car.SetupWheels(1);
        car.SetupUpgrade(0, true);
        Run("wait 0.02");
        car.PreviewColor(2);
        car.PreviewWheels(2);
        car.parts[1].PreviewPart();
        car.CancelAllnNotApplyAll();
        Run("wait 0.02");
        Assert.Equal(Color.red, car.mainMaterial.color);
        Assert.Equal("Sport", TireTexture(car.gameObject));
        Assert.True(car.parts[0].upgradedGameObject.activeSelf);
        Assert.False(car.parts[1].upgradedGameObject.activeSelf);
        // Reset brings back the default object even for an upgrade that was applied.
        car.parts[0].Reset();
        Assert.True(car.parts[0].defaultGameObject.activeSelf);
        Assert.False(car.parts[0].upgradedGameObject.activeSelf);
    }
}
