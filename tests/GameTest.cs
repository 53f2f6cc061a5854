using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the example in Menu with empty prefs and no rewarded video, and drives it with
/// the example's own commands.
/// </summary>
public abstract class GameTest {
    protected GameTest() {
        Host.Out = TextWriter.Null;
        AdManager.Instance.videoReady = false;
        Host.Start();
    }

    protected static void Run(params string[] commands) {
        foreach (string command in commands) Host.Run(command);
    }

    protected static GameObject Find(string path) {
        return Host.Find(path);
    }

    protected static string Text(string path) {
        return Find(path).GetComponent<Text>().text;
    }

    protected static int Score() {
        return PlayerPrefsX.GetInt("playerScore");
    }

    /// <summary>Opens the garage buy popup for "Type index price" and presses Buy.</summary>
    protected static void Buy(string detail) {
        Run("call PopupManager PopupManager.OpenBuyPopupDetail Car " + detail, "click Canvas/BuyPopup(Clone)/BuyButton");
    }

    protected static string TireTexture(GameObject car) {
        return CyneVik.MyUtils.GetChildGameObject(car, "Wheel_FL").transform.GetChild(0).GetComponent<Renderer>().sharedMaterial.mainTexture.name;
    }
}
