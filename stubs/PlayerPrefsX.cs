// Stand-in for PlayerPrefsX, a prefs helper script: bools and arrays kept on PlayerPrefs under the
// same keys (a bool as the int 0 or 1, an array as a comma-separated string).
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX {
    public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
    public static int GetInt(string key, int defaultValue = 0) { return PlayerPrefs.GetInt(key, defaultValue); }
    public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
    public static bool GetBool(string key, bool defaultValue = false) { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1; }
    public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }

    public static void SetIntArray(string key, int[] values) { PlayerPrefs.SetString(key, string.Join(",", values)); }
    public static int[] GetIntArray(string key) {
        string value = PlayerPrefs.GetString(key);
        return value.Length == 0 ? new int[0] : value.Split(',').Select(int.Parse).ToArray();
    }

    public static void SetBoolArray(string key, bool[] values) { SetIntArray(key, values.Select(b => b ? 1 : 0).ToArray()); }
    /// <summary>defaultSize copies of defaultValue when the key is missing.</summary>
    public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize) {
        return HasKey(key) ? GetIntArray(key).Select(i => i == 1).ToArray() : Enumerable.Repeat(defaultValue, defaultSize).ToArray();
    }
}
