// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Transform,
// MonoBehaviour) and its frame loop, so the game's scripts run from a console host. No rendering,
// physics or editor: the host builds scenes and prefabs in code and steps frames with Engine.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UnityEngine {

    public class Object {
        private string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && Dead(this); }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        /// <summary>
        /// This gives only the name, unlike Unity, whose Object.ToString adds the type in
        /// parentheses after the name.
        /// </summary>
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return Engine.Clone(original, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            return Engine.Clone(original, t => { t.position = position; t.rotation = rotation; });
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object o) { if (o) Engine.doomed.Add(o); }

        /// <summary>
        /// Neither this nor Destroy sends OnDestroy to the scripts, unlike Unity, which calls
        /// OnDestroy on scripts that are destroyed.
        /// </summary>
        public static void DestroyImmediate(Object o) {
            if (!o) return;
            GameObject g = o as GameObject;
            if (g != null) {
                foreach (Transform child in g.transform) DestroyImmediate(child.gameObject);
                foreach (Component c in g.components) Engine.Disable(c);
                g.transform.parent?.children.Remove(g.transform);
                foreach (Component c in g.components) c.destroyed = true;
            } else if (o is Component c) {
                Engine.Disable(c);
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object o) { Engine.GameObjectOf(o).transform.root.gameObject.kept = true; }

        public static T[] FindObjectsOfType<T>() where T : Object {
            return Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object {
        internal List<Component> components = new List<Component>();
        internal bool active = true, asset, pending, kept;
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name = "GameObject") {
            this.name = name;
            pending = Engine.building > 0;
            Engine.objects.Add(this);
            if (pending) Engine.built.Add(this);
            transform = AddComponent<Transform>();
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value) {
            if (active == value) return;
            active = value;
            Engine.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour m) {
                Engine.behaviours.Add(m);
                Engine.Refresh(m);
            }
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() {
            return activeInHierarchy ? components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray() : new T[0];
        }

        /// <summary>An active object by name.</summary>
        public static GameObject Find(string name) {
            // This matches the whole name only, unlike Unity's GameObject.Find, which treats a
            // name containing '/' as a path through the hierarchy.
            return Engine.objects.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.name == name);
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Transform : Component, IEnumerable {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        private Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

        public void SetParent(Transform newParent, bool worldPositionStays = true) {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            // Only world position and rotation are kept here; unlike Unity, localScale is not
            // changed to keep the world scale.
            if (worldPositionStays) {
                position = worldPosition;
                rotation = worldRotation;
            }
            Engine.RefreshTree(gameObject);
        }

        /// <summary>World position through the parents (scale is left out).</summary>
        public Vector3 position {
            get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
            set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Quaternion rotation {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        /// <summary>
        /// This is read-only here and has no local counterpart, unlike Unity, whose
        /// Transform.eulerAngles can be set and which also has localEulerAngles.
        /// </summary>
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>A descendant by path ("A/B"), inactive ones too.</summary>
        public Transform Find(string path) {
            Transform t = this;
            foreach (string part in path.Split('/')) {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public class Behaviour : Component {
        [SerializeField] private bool isEnabled = true;
        public bool enabled {
            get { return isEnabled; }
            set { isEnabled = value; if (this is MonoBehaviour m) Engine.Refresh(m); }
        }
    }

    public class Coroutine {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
    }

    public class WaitForSeconds {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, live, started;

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) {
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.time + time, every = repeatRate });
        }
        public void CancelInvoke() {
            foreach (Engine.Invocation i in Engine.invokes.Where(i => i.owner == this)) i.cancelled = true;
            Engine.invokes.RemoveAll(i => i.cancelled);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine((IEnumerator)Engine.Send(this, methodName)); }
        public Coroutine StartCoroutine(IEnumerator routine) {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            Engine.routines.Add(c);
            Engine.Step(c);
            return c;
        }
    }

    /// <summary>
    /// The host's side of the engine: scene registry, building, and one frame: Start of new
    /// components, FixedUpdate, Update, due invokes and coroutines, LateUpdate, OnGUI, pending
    /// destroys, then a pending scene load.
    /// </summary>
    public static class Engine {
        public const float FrameTime = 0.02f;

        internal class Invocation {
            internal MonoBehaviour owner;
            internal string method;
            internal float at, every;
            internal bool cancelled;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Object> doomed = new List<Object>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static int building;
        internal static List<GameObject> built = new List<GameObject>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string nextScene;
        internal static AsyncOperation loading;
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        public static string sceneName { get; private set; }
        public static bool quit { get; internal set; }

        public static void AddScene(string name, Action build) { scenes[name] = build; }

        public static IEnumerable<Transform> Roots() {
            return objects.Where(g => !g.destroyed && g.transform.parent == null).Select(g => g.transform).ToArray();
        }

        /// <summary>Objects made inside get Awake and OnEnable once all of them are built.</summary>
        public static void Build(Action build) {
            building++;
            try {
                build();
            } finally {
                if (--building == 0) {
                    GameObject[] list = built.ToArray();
                    built.Clear();
                    foreach (GameObject g in list) g.pending = false;
                    foreach (GameObject g in list) RefreshTree(g, false);
                }
            }
        }

        /// <summary>Clears every object, invoke, key and pref, for a new run.</summary>
        public static void Reset() {
            foreach (Transform t in Roots()) Object.DestroyImmediate(t.gameObject);
            objects.Clear();
            behaviours.Clear();
            doomed.Clear();
            invokes.Clear();
            routines.Clear();
            nextScene = null;
            loading = null;
            quit = false;
            Time.time = Time.timeSinceLevelLoad = 0;
            Time.timeScale = 1;
            PlayerPrefs.DeleteAll();
        }

        public static void Frame() {
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            MonoBehaviour[] all = behaviours.Where(m => m.live).ToArray();
            foreach (MonoBehaviour m in all) {
                if (m.live && !m.started) {
                    m.started = true;
                    Send(m, "Start");
                }
            }
            // FixedUpdate runs exactly once per frame with the frame's deltaTime, unlike Unity,
            // which runs it zero or more times a frame on its own fixed step.
            Message(all, "FixedUpdate");
            Message(all, "Update");
            foreach (Invocation i in invokes.Where(i => i.at <= Time.time).ToArray()) {
                if (i.cancelled) continue;
                if (i.owner.destroyed) {
                    invokes.Remove(i);
                    continue;
                }
                Send(i.owner, i.method);
                if (i.every > 0 && !i.cancelled) i.at += i.every;
                else invokes.Remove(i);
            }
            foreach (Coroutine c in routines.ToArray()) {
                if (c.resumeAt <= Time.time) Step(c);
            }
            Message(all, "LateUpdate");
            GUI.labels.Clear();
            // OnGUI is sent once per frame, unlike Unity, which sends it several times a frame,
            // once per GUI event.
            Message(all, "OnGUI");
            foreach (Object o in doomed.ToArray()) Object.DestroyImmediate(o);
            doomed.Clear();
            Input.pressed.Clear();
            if (loading != null) {
                loading.progress = Mathf.Min(1, loading.progress + FrameTime);
                if (loading.progress >= 1) {
                    loading.isDone = true;
                    nextScene = loading.scene;
                    loading = null;
                }
            }
            if (nextScene != null) LoadNow();
            behaviours.RemoveAll(m => m.destroyed);
            objects.RemoveAll(g => g.destroyed);
        }

        static void LoadNow() {
            string scene = nextScene;
            nextScene = null;
            if (!scenes.ContainsKey(scene)) throw new ArgumentException("Scene not registered: " + scene);
            foreach (Transform t in Roots()) {
                if (!t.gameObject.kept) Object.DestroyImmediate(t.gameObject);
            }
            Time.timeSinceLevelLoad = 0;
            sceneName = scene;
            Build(scenes[scene]);
        }

        static void Message(MonoBehaviour[] all, string method) {
            foreach (MonoBehaviour m in all) {
                if (m.live && m.started) Send(m, method);
            }
        }

        internal static void Step(Coroutine c) {
            if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy || !c.routine.MoveNext()) {
                routines.Remove(c);
                return;
            }
            WaitForSeconds wait = c.routine.Current as WaitForSeconds;
            // Any yield other than WaitForSeconds, including a yielded Coroutine, resumes on the
            // next frame, unlike Unity, which waits for a yielded coroutine to finish.
            c.resumeAt = wait == null ? 0 : Time.time + wait.seconds;
        }

        /// <summary>Calls a method by name, private ones too, and gives back what it returns.</summary>
        internal static object Send(object target, string method) {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo info)) {
                for (Type t = type; t != null && info == null; t = t.BaseType) {
                    info = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(type, method)] = info;
            }
            try {
                return info?.Invoke(target, null);
            } catch (TargetInvocationException e) {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                return null;
            }
        }

        /// <summary>Sends Awake, OnEnable and OnDisable as the object's state asks.</summary>
        internal static void Refresh(MonoBehaviour m) {
            if (m.gameObject.pending || m.gameObject.asset) return;
            if (m.destroyed || !m.gameObject.activeInHierarchy) {
                Disable(m);
                return;
            }
            if (!m.awoken) {
                m.awoken = true;
                Send(m, "Awake");
                if (m.destroyed) return;
            }
            if (m.enabled != m.live) {
                m.live = m.enabled;
                Send(m, m.live ? "OnEnable" : "OnDisable");
            }
        }

        internal static void Disable(Component c) {
            if (c is MonoBehaviour m && m.live) {
                m.live = false;
                Send(m, "OnDisable");
            }
        }

        internal static void RefreshTree(GameObject g, bool children = true) {
            foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray()) Refresh(m);
            if (children) {
                foreach (Transform child in g.transform) RefreshTree(child.gameObject);
            }
        }

        internal static GameObject GameObjectOf(Object o) { return o as GameObject ?? ((Component)o).gameObject; }

        internal static void MarkAsset(GameObject g) {
            g.asset = true;
            objects.Remove(g);
            foreach (Transform child in g.transform) MarkAsset(child.gameObject);
        }

        /// <summary>
        /// Copies the hierarchy with its components' public and [SerializeField] fields; references
        /// into the hierarchy point at the copy, anything else (assets) stays shared.
        /// </summary>
        internal static T Clone<T>(T original, Action<Transform> place) where T : Object {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = null;
            Build(() => {
                copy = CopyTree(GameObjectOf(original), map);
                foreach (KeyValuePair<object, object> pair in map.ToArray()) {
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
                }
                copy.name += "(Clone)";
                place?.Invoke(copy.transform);
            });
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map) {
            GameObject copy = new GameObject(source.name) { active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components) {
                if (!(c is Transform)) map[c] = copy.AddComponent(c.GetType());
            }
            foreach (Transform child in source.transform) CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map) {
            Type type = source.GetType();
            if (!fields.TryGetValue(type, out FieldInfo[] list)) {
                List<FieldInfo> found = new List<FieldInfo>();
                for (Type t = type; t != typeof(Component) && t != typeof(object); t = t.BaseType) {
                    found.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)))));
                }
                fields[type] = list = found.ToArray();
            }
            foreach (FieldInfo f in list) f.SetValue(target, Copy(f.GetValue(source), map));
        }

        static object Copy(object value, Dictionary<object, object> map) {
            if (value == null) return null;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            Type type = value.GetType();
            if (value is Object || value is string || type.IsValueType) return value;
            if (value is Array array) {
                Array copy = (Array)array.Clone();
                map[value] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map), i);
                return copy;
            }
            // Delegate fields, and the compiler-made closures they point at, are copied here with
            // their targets mapped onto the copy, unlike Unity, whose Instantiate does not
            // serialize delegates and so does not carry them over.
            if (value is Delegate d) {
                return Delegate.Combine(d.GetInvocationList().Select(x => Delegate.CreateDelegate(type, Copy(x.Target, map), x.Method)).ToArray());
            }
            if (value is IList list && type.IsGenericType) {
                IList copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (object item in list) copy.Add(Copy(item, map));
                return copy;
            }
            if ((type.Attributes & TypeAttributes.Serializable) != 0 || type.IsDefined(typeof(CompilerGeneratedAttribute))) {
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                map[value] = copy;
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }
}
