using UnityEngine;

namespace CyneVik.GameConstructor {

    [System.Serializable]
    public class Tire {
        public Texture texture;

        public Texture GetTexture() {
            return texture;
        }
    }

    /// <summary>
    /// The game's catalogue, set in its prefab: player cars, tires and their prefabs, paint colors,
    /// level scenes, props, music and the share links.
    /// </summary>
    [Prefab("GameConstructor")]
    public class GameConstructor : SingletonPrefab<GameConstructor> {
        public GameObject[] playerCars;
        public Tire[] tires;
        public GameObject tirePrefabL;
        public GameObject tirePrefabR;
        public Color[] carColors;
        public string[] sceneNames;
        public bool godmode;

        [Header("Props")]
        public GameObject[] bushes;
        public GameObject[] trees;

        [Header("Music")]
        public AudioClip menuMusic;
        public AudioClip[] gameMusic;

        [Header("Links")]
        public string facebookUrl;
        public string twitterUrl;
    }
}
