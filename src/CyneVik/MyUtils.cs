using UnityEngine;

namespace CyneVik {

    public static class MyUtils {

        /// <summary>
        /// The first descendant of root with the given name, searched depth first; null if none.
        /// </summary>
        public static GameObject GetChildGameObject(GameObject root, string name) {
            foreach (Transform child in root.transform) {
                if (child.name == name) {
                    return child.gameObject;
                }
                GameObject found = GetChildGameObject(child.gameObject, name);
                if (found != null) {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// The first direct child whose name starts with prefix; null if none.
        /// </summary>
        public static Transform FindByNameStarts(Transform parent, string prefix) {
            foreach (Transform child in parent) {
                if (child.name.StartsWith(prefix)) {
                    return child;
                }
            }
            return null;
        }
    }
}
