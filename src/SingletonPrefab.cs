using UnityEngine;

/// <summary>
/// Names the prefab in Resources that SingletonPrefab instantiates.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Class)]
public class PrefabAttribute : System.Attribute {
    public string Name;

    public PrefabAttribute(string name) {
        Name = name;
    }
}

/// <summary>
/// Instance is the live instance, or a new one from the prefab that [Prefab] names. It is not kept
/// across scene loads, so the next scene gets a fresh one.
/// </summary>
public class SingletonPrefab<T> : MonoBehaviour where T : SingletonPrefab<T> {
    private static T instance;

    public static T Instance {
        get {
            if (instance == null) {
                PrefabAttribute prefab = (PrefabAttribute)System.Attribute.GetCustomAttribute(typeof(T), typeof(PrefabAttribute));
                instance = Instantiate(Resources.Load<GameObject>(prefab.Name)).GetComponent<T>();
            }
            return instance;
        }
    }
}
