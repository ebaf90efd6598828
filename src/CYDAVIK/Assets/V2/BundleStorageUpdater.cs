/*
 * Holds the lists of bundle names to preload and serves them to the after-login update step. Awake
 * registers the static instance and fills in default lists when none were set. Start loads bundle
 * info storage for the current default source. The caller then reads the loading-screen count and
 * waits on each index in turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Assets.V2
{
    public class BundleStorageUpdater : MonoBehaviour,IUpdateAfterLogin
    {
        public static BundleStorageUpdater instance
        {
            get;
            private set;
        }

        public List<string> preloadedBundlesInLoadingScreen;
        public List<string> preloadedBundlesInBackground;
        
        void Awake()
        {
            // If more than one of these components exists, whichever wakes last becomes the
            // instance.
            instance = this;
            // Defaults apply only when both lists are empty, so filling either one in the
            // inspector keeps both as set.
            if (preloadedBundlesInLoadingScreen.Count == 0 && preloadedBundlesInBackground.Count == 0)
            {
                InitDefault();
                Debug.Log("There are no Preloaded Bundles in loading screen. Assigning default value");
            }
        }

        void InitDefault()
        {
            preloadedBundlesInLoadingScreen = new List<string>();
            preloadedBundlesInLoadingScreen.Add("ShellUI");
            preloadedBundlesInLoadingScreen.Add(StudentHomeLandingPageLoader.PREFAB_NAME);

            preloadedBundlesInBackground = new List<string>();
            preloadedBundlesInBackground.Add("ZooUI");
            preloadedBundlesInBackground.Add("FarmUI");
        }
        
        void Start()
        {
            // When BundleStorageUpdater started we can already detect  BundleInfoStorage if not we should do it.
            AssetSourceType assetSource = AssetPathConfig.instance.GetCurrentDefaultSource();
            // The prefab-only source skips loading bundle info storage.
            if (assetSource != AssetSourceType.PREFAB_FOR_BUNDLE_ONLY)
            {
                AssetBundleVariantSelector.instance.GetOrLoadBundleInfoStorage(assetSource);
            }
        }

        public IEnumerator PrepareUpdateAfterLogin()
        {
            yield break;
        }

        public int GetUpdatedElementAfterLoginCount()
        {
            // Valid indexes for WaitForResourcesUpdateAfterLogin run from 0 to this count minus
            // one.
            return preloadedBundlesInLoadingScreen.Count;
        }

        public IEnumerator WaitForResourcesUpdateAfterLogin(int resIndex)
        {
            // REGULAR is the value AssetPathConfig maps to its current default source.
            yield return BundleStorage.instance.WaitForGameObject(preloadedBundlesInLoadingScreen[resIndex], null, null, null, false, false, AssetSourceType.REGULAR);
        }
    }
}
