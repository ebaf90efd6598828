/*
 * Starts V2 bundle downloads through BundleManager and keeps every finished AssetBundle in a
 * static table keyed by bundle name, which callers use to load assets or unload bundles.
 * LoadAllBundles binds the caller's success and fail actions to the manifest object. The manager
 * reports back through DownloadFinished or DownloadFailed, which run the matching action once and
 * then unbind both. The table is static, so it outlives any single instance.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CYDAVIK.Bundles.V2
{
    public class BundleLoadTool : MonoBehaviour
    {
        public static readonly string CONTAINER_NAME = "BundleLoadToolContainer";

        /// <summary>
        /// Static, so bundles stay registered even if the loader object is destroyed.
        /// </summary>
        public static Dictionary<string, AssetBundle> AssetBundleContainer { get; set; }

        private static BundleLoadTool m_instance;

        private BundleManager m_manager;

        /// <summary>
        /// BindActions uses Add, so starting a second load with an equal manifest before the first
        /// one ends throws ArgumentException.
        /// </summary>
        private Dictionary<BundleManifest, System.Action> m_OnSuccess = new Dictionary<BundleManifest, System.Action>();

        private Dictionary<BundleManifest, System.Action> m_OnFail = new Dictionary<BundleManifest, System.Action>();

        static BundleLoadTool()
        {
            AssetBundleContainer = new Dictionary<string, AssetBundle>();
        }

        private BundleLoadTool()
        {
        }

        /// <summary>
        /// Returns the cached instance. If the scene already holds a loader it adopts one of them,
        /// logging an error when there is more than one; otherwise it creates a new one.
        /// </summary>
        public static BundleLoadTool Instance
        {
            get
            {
                if (m_instance != null)
                {
                    return m_instance;
                }

                var loaders = FindObjectsOfType(typeof (BundleLoadTool));
                if (loaders.Length > 0)
                {
                    if (loaders.Length > 1)
                    {
                        Debug.LogError("In the scene more then one bundleLoadTool");
                    }
                    m_instance = loaders[0] as BundleLoadTool;
                    return m_instance;
                }
                
                m_instance = Create();
                return m_instance;
            }
        }

        /// <summary>
        /// Always builds a new container object and replaces the cached instance.
        /// </summary>
        public static BundleLoadTool Create()
        {
            var go = new GameObject(CONTAINER_NAME);
            m_instance = go.AddComponent<BundleLoadTool>();
            
            return m_instance;
        }
        
        public void LoadAllBundles(BundleManifest bundleManifest,
                                   System.Action success, 
                                   System.Action fail)
        {
            BindActions(success, fail, bundleManifest);
            StartCoroutine(m_manager.DownloadBundle(bundleManifest, DownloadFinished, DownloadFailed));
        }

        /// <summary>
        /// Unload(false) keeps assets already loaded from the bundle. UnloadUnusedAssets then frees
        /// those that nothing references. An unknown name throws instead of being ignored.
        /// </summary>
        public void UnloadBundle(string assetBundleName)
        {
            AssetBundle currentAssetBundle = null;

            if (AssetBundleContainer.TryGetValue(assetBundleName, out currentAssetBundle))
            {
                // Frees all compressed data from the AssetBundle.
                currentAssetBundle.Unload(false);
                // Makes memory available to the game again.
                Resources.UnloadUnusedAssets();
                AssetBundleContainer.Remove(assetBundleName);
            }
            else
                throw new System.Exception(string.Format("Unable to unload. No bundle found with given name:{0}", assetBundleName));
        }

        public AssetBundle GetAssetBundle(string assetKey)
        {
            if (AssetBundleContainer.ContainsKey(assetKey))
            {
                return AssetBundleContainer[assetKey];
            }

            Debug.LogError("Bundle package does not contain asset with name " + assetKey);
            return null;
        }

        /// <summary>
        /// LoadAsset returns null for a missing asset. That null is logged and returned as is.
        /// </summary>
        public Object GetAssetFromBundle(string assetBundleName, string assetName)
        {
            if (AssetBundleContainer.ContainsKey(assetBundleName))
            {
                Object returnAsset = AssetBundleContainer[assetBundleName].LoadAsset(assetName);

                if (returnAsset == null)
                {
                    Debug.LogError(
                        string.Format("Asset not found in Asset bundle Asset bundle Name: {0}, Asset name : {1}", assetBundleName, assetName));
                    return returnAsset;
                }
                
                return returnAsset;
            }

            Debug.LogError(string.Format("Asset bundle not found name: {0}", assetBundleName));
            return null;
        }

        private void Awake()
        {
            // Awake runs inside AddComponent, so a loader made by Create has its manager set
            // before LoadAllBundles can be called.
            m_manager = BundleManager.Instance;
        }

        private void DownloadFailed(BundleManifest bundleManifest)
        {
            if (m_OnFail.ContainsKey(bundleManifest))
            {
                if (m_OnFail[bundleManifest] != null)
                {
                    m_OnFail[bundleManifest]();
                }

                UnbindActions(bundleManifest);
            }
        }

        private void DownloadFinished(AssetBundle assetBundle, BundleManifest bundleManifest)
        {
            // Keyed by the bundle's own name, not the manifest. Add throws if a bundle with that
            // name is already stored, and then no callback runs.
            AssetBundleContainer.Add(assetBundle.name, assetBundle);

            if (m_OnSuccess.ContainsKey((bundleManifest)))
            {
                if (m_OnSuccess[bundleManifest] != null)
                {
                    m_OnSuccess[bundleManifest]();
                }

                UnbindActions(bundleManifest);
            }
        }

        private void BindActions(System.Action success, System.Action fail, BundleManifest bundleManifest)
        {
            m_OnSuccess.Add(bundleManifest, success);
            m_OnFail.Add(bundleManifest, fail);
        }

        /// <summary>
        /// Removing both actions makes each binding fire at most once, whichever outcome arrives.
        /// </summary>
        private void UnbindActions(BundleManifest bundleManifest)
        {
            m_OnSuccess.Remove(bundleManifest);
            m_OnFail.Remove(bundleManifest);
        }
    }
}
