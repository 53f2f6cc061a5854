// Stand-in for the Unity engine's modules that the game's scripts call: time, input, application,
// screen, immediate GUI, prefs, resources, scene loading, renderers, audio, cameras, UI and events.
// Plain values where the engine would draw, play or read a device.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine {

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }

    public static class Time {
        public static float deltaTime, time, timeSinceLevelLoad, timeScale = 1;
    }

    public enum KeyCode { Escape }

    public static class Input {
        internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        /// <summary>The host presses a key for the next frame.</summary>
        public static void Press(KeyCode key) { pressed.Add(key); }
        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
        public static bool GetKey(KeyCode key) { return pressed.Contains(key); }
    }

    public static class Application {
        public static int targetFrameRate;
        public static void Quit() { Engine.quit = true; }
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.loading = new AsyncOperation { scene = name }; }
    }

    /// <summary>Its progress grows by a frame's time each frame; the scene loads at 1.</summary>
    public class AsyncOperation {
        internal string scene;
        public float progress;
        public bool isDone;
    }

    public static class Screen {
        public static int width = 800, height = 480, sleepTimeout;
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }
    public static class QualitySettings { public static int vSyncCount; }

    public enum ScaleMode { StretchToFill }
    public class GUIStyle { public int fontSize; }
    public class GUISkin { public GUIStyle label = new GUIStyle(); }

    /// <summary>Label texts of the last frame are kept for the host to show.</summary>
    public static class GUI {
        public static GUISkin skin = new GUISkin();
        public static List<string> labels = new List<string>();
        public static void Label(Rect position, string text) { labels.Add(text); }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
    }

    /// <summary>In memory for the run.</summary>
    public static class PlayerPrefs {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
    }

    /// <summary>Prefabs that the host adds by name; they get no messages until instantiated.</summary>
    public static class Resources {
        static Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static void Add(string path, GameObject prefab) {
            Engine.MarkAsset(prefab);
            assets[path] = prefab;
        }
        public static T Load<T>(string path) where T : Object { return assets[path] as T; }
    }

    public class Texture : Object { }
    public class AudioClip : Object { }

    public class Material : Object {
        public Color color = Color.white;
        public Texture mainTexture;
        public Material() { }
        public Material(Material source) {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
        }
    }

    /// <summary>Bounds come from a size that the scene sets; material gives the renderer its own copy once.</summary>
    public class Renderer : Component {
        public Material sharedMaterial;
        public Vector3 size;
        private bool ownMaterial;

        public Material material {
            get {
                if (!ownMaterial) {
                    ownMaterial = true;
                    sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
                }
                return sharedMaterial;
            }
        }

        public Bounds bounds { get { return new Bounds(transform.position, size); } }
    }

    public class MeshRenderer : Renderer { }

    public class MeshCollider : Component {
        public Vector3 size;
        public Bounds bounds { get { return new Bounds(transform.position, size); } }
    }

    public class Rigidbody : Component { public bool useGravity; }
    public class Canvas : Behaviour { }

    public class Camera : Behaviour {
        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(); } }
    }

    public static class AudioListener { public static float volume = 1; }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1;
        public bool ignoreListenerVolume;
        private bool playing;
        public bool isPlaying { get { return playing && clip != null; } }
        public void Play() { playing = true; }
        public void Pause() { playing = false; }
        public void UnPause() { playing = true; }
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        /// <summary>Loads a scene that the host added, at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { Engine.nextScene = sceneName; }
    }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Listeners added while a prefab is built are copied with it, like the editor's.</summary>
    [Serializable]
    public class UnityEvent {
        [SerializeField] private List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
    }

    [Serializable]
    public class UnityEvent<T0> {
        [SerializeField] private List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.UI {
    public class Text : Behaviour { public string text = ""; }
    public class Button : Behaviour { public UnityEvent onClick = new UnityEvent(); }
    public class ToggleGroup : Behaviour { }

    /// <summary>Turning one on turns the others of its group off.</summary>
    public class Toggle : Behaviour {
        public ToggleGroup group;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        [SerializeField] private bool on;

        public bool isOn {
            get { return on; }
            set {
                if (on == value) return;
                on = value;
                if (on && group != null) {
                    foreach (Toggle other in group.GetComponentsInChildren<Toggle>()) {
                        if (other != this && other.group == group) other.isOn = false;
                    }
                }
                onValueChanged.Invoke(on);
            }
        }
    }
}
