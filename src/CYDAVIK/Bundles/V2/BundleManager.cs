/*
 * Downloads Unity asset bundles as coroutines through one shared BundleManager component. Instance
 * returns the cached component, otherwise adopts one already in the scene, otherwise creates a new
 * GameObject carrying it. DownloadBundle picks a cached or uncached WWW request from the
 * manifest's PackageType, waits for it, then reports failure or the loaded bundle through the
 * caller's callbacks.
 */
using System;
using System.Collections;

using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Bundles;

using Newtonsoft.Json.Linq;

using UnityEngine;
namespace CYDAVIK.Bundles.V2
{
    public class BundleManager : MonoBehaviour
    {
        // this is made private to satisfy naming convention rule (RULE 2)
        private const string CONTAINER_NAME = "BundleManager";

        private static BundleManager m_instance;
        private BundleManager()
        {
        }

        public static BundleManager Instance
        {
            get
            {
                // user Pattern 3 -> Lazy Initialization
                if (m_instance != null)
                {
                    return m_instance;
                }

                // When several components exist, the error is only logged. FindObjectOfType then
                // picks one of them, and that one is cached for later calls.
                if (FindObjectsOfType(typeof(BundleManager)).Length >= 1)

                {
                    if (FindObjectsOfType(typeof(BundleManager)).Length > 1)
                    {
                        Debug.LogError("In the scene more then one BundleManager");
                    }
                    m_instance = (BundleManager)FindObjectOfType(typeof(BundleManager));
                    return m_instance;
                }

                // Only reached when no BundleManager exists in the scene. The new object is named
                // by CONTAINER_NAME.
                m_instance = Create();
                return m_instance;
            }
        }


        private static BundleManager Create()
        {
            GameObject bundleContainer = new GameObject(CONTAINER_NAME);
            BundleManager bundleManagerInst = bundleContainer.AddComponent<BundleManager>();

            return bundleManagerInst;
        }

        /// <summary>
        /// The PackageType check runs on the first MoveNext of the enumerator, so an unsupported
        /// type throws when the coroutine starts, not when this method is called.
        /// </summary>
        public IEnumerator DownloadBundle(BundleManifest bundleManifest, 
            Action<AssetBundle, BundleManifest> downloadFinished, Action<BundleManifest> downloadFailed)
        {
            Func<WWW> wwwFunc;

            // PERMANENT bundles go through Unity's cache keyed by URL and Version, with Crc passed
            // for verification. TEMP bundles are fetched anew every time.
            if (bundleManifest.PackageType == PackageType.PERMANENT)
            {
                wwwFunc = () => {
                    return WWW.LoadFromCacheOrDownload(bundleManifest.Url, bundleManifest.Version, bundleManifest.Crc);
                };
            }
#pragma warning disable CS0618 // Type or member is obsolete
            else if (bundleManifest.PackageType == PackageType.TEMP)
            {
                wwwFunc = () => { return new WWW(bundleManifest.Url); };
            }
#pragma warning restore CS0618 // Type or member is obsolete
            else
            {
                Debug.LogError("Not implemented");
                throw new NotImplementedException();
            }

            using (WWW www = wwwFunc.Invoke())
            {
                yield return www;

                // check for errors
                if (!String.IsNullOrEmpty(www.error))
                {
                    downloadFailed(bundleManifest);
                    yield break;
                }

                // checking if bundle name is empty.
                // We need it to be a key to run WaitForBundle()
                if(String.IsNullOrEmpty(www.assetBundle.name))
                {
                    www.assetBundle.name = bundleManifest.Key;
                }

                downloadFinished(www.assetBundle, bundleManifest);
            }
        }

        

        

                
    }



    
}
