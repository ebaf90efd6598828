/*
 * Instantiates prefabs for the asset loaders. A persistent copy survives scene loads.
 */
using UnityEngine;

namespace CYDAVIK.Bundles.V2
{
    public static class PersistentExtention
    {
        public static GameObject InstantiatePrefab(MonoBehaviour sender, GameObject prefab, bool persistent)
        {
            if (prefab == null)
            {
                Debug.LogWarning("PersistentExtention: no prefab to instantiate" + (sender != null ? " for " + sender.GetType().Name : string.Empty));
                return null;
            }

            GameObject instance = Object.Instantiate(prefab);
            if (persistent)
            {
                Object.DontDestroyOnLoad(instance);
            }

            return instance;
        }

        public static GameObject InstantiatePrefabByName(this MonoBehaviour sender, string resourcesPath, bool persistent)
        {
            GameObject prefab = Resources.Load(resourcesPath) as GameObject;
            if (prefab == null)
            {
                Debug.LogWarning("PersistentExtention: prefab not found in Resources: " + resourcesPath);
                return null;
            }

            return InstantiatePrefab(sender, prefab, persistent);
        }
    }
}
