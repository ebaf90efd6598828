/*
 * Loads asset bundles for activities through one MonoBehaviour hosted on a named GameObject, then
 * hands out assets from those bundles. LoadBundle either uses a manifest supplied by the caller or
 * first asks the web service for bundle info, stores the returned manifest under the bundle name,
 * and then lets BundleLoadTool download it. Either way, the outcome is reported through the
 * request's success or fail callback. LoadBundles issues several LoadBundle calls from a coroutine
 * and polls each frame until every request has reported. Lookups map a bundle name to its manifest
 * key before asking BundleLoadTool, and OnDestroy unloads the bundles this loader recorded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using UnityEngine;

using CYDAVIK.Bundles.V2;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Activities.V1
{
    /// <summary>
    /// A naive singleton for asset bundle loading purpose.
    /// </summary>
    public class ActivityBundleLoader : MonoBehaviour
    {
        /// <summary>
        /// Create gives its GameObject this name and Find searches for it, so the two must agree.
        /// </summary>
        private const string CONTAINER_NAME = "ActivityBundleLoader";

        /// <summary>
        /// Batch outcome passed to the LoadBundles callback: SUCCESS when no request failed, FAILED
        /// when all of them did, and PARTIAL_SUCCESS otherwise.
        /// </summary>
        public enum DownloadStatus
        {
            FAILED,
            PARTIAL_SUCCESS,
            SUCCESS
        }

        /// <summary>
        /// Only the Instance getter assigns this, and OnDestroy clears it.
        /// </summary>
        private static ActivityBundleLoader m_instance;

        /// <summary>
        /// Holds bundles recorded on a successful download, keyed by manifest key; OnDestroy walks
        /// these keys to unload the matching bundles held by BundleLoadTool.
        /// </summary>
        private Dictionary<string, AssetBundle> m_loadedAssetBundles = new Dictionary<string, AssetBundle>();
        /// <summary>
        /// Maps the first bundle key returned by the web service to its manifest, so later lookups
        /// by that name use manifest.Key.
        /// </summary>
        private Dictionary<string, BundleManifest> m_nameToManifest = new Dictionary<string, BundleManifest>();

        public static ActivityBundleLoader Instance
        {
            get
            {
                if (m_instance != null)
                {
                    return m_instance;
                }
                // Create always builds a new GameObject and never searches for an existing one.
                m_instance = Create();

                return m_instance;
            }
        }

        public static ActivityBundleLoader Create()
        {
            GameObject container = new GameObject();
            container.name = CONTAINER_NAME;
            ActivityBundleLoader instance = container.AddComponent<ActivityBundleLoader>();

            return instance;
        }

        /// <summary>
        /// Returns the cached instance, else the component on a GameObject named CONTAINER_NAME,
        /// else a newly created loader; the result is not stored in m_instance, and it is null if
        /// that GameObject lacks the component.
        /// </summary>
        public static ActivityBundleLoader Find()
        {
            if (m_instance != null)
            {
                return m_instance;
            }

            GameObject container = GameObject.Find(CONTAINER_NAME);

            ActivityBundleLoader instance = null;
            if (container != null)
            {
                instance = container.GetComponent<ActivityBundleLoader>();
            }
            else
            {
                instance = ActivityBundleLoader.Create();
            }

            return instance;
        }

        public void LoadBundle(BundleLoadRequest request)
        {

            // A supplied manifest skips the web request, and on success the bundle is fetched by
            // request.bundleId rather than by the manifest's key.
            if (request.manifestOverride != null)
            {
                BundleLoadTool.Instance.LoadAllBundles(request.manifestOverride,
                    () => OnBundleDownloadSuccess(request,
                        BundleLoadTool.Instance.GetAssetBundle(request.bundleId),
                        request.manifestOverride),
                    () =>  OnBundleDownloadFail(request, request.manifestOverride));
                return;
            }


            // Builds the request arguments as a JSON array holding an array with one bundle
            // descriptor, followed by the number 2, e.g. [[{"bundle_key":"x", "variant":"v",
            // "platform":"p"}],2].
            StringBuilder builder = new StringBuilder();
            builder.Append("[[");
            string bundleStr = "{\"bundle_key\":\"" + request.bundleId + "\", \"variant\":\"" + request.variant + "\", \"platform\":\"" + PlatformHelper.PlatformName + "\"}";
            builder.Append(bundleStr);
            builder.Append("],");
            builder.Append(2);
            builder.Append("]");

            Dictionary<string, string> reqData = new Dictionary<string, string>();
            reqData["arguments"] = builder.ToString();

            WebClientBridge.Find().SendRequest<CYDAVIKWebServicesResponse<GetBundlesPayload>>("unity_get_bundles",
                reqData,
                (CYDAVIKWebServicesResponse<GetBundlesPayload> response) =>
                {
                    GetBundlesPayload payload = response.m_payload;
                    // A missing or empty payload counts as a failure, and no manifest is passed
                    // on.
                    if (payload == null || payload.m_bundleInfo == null || payload.m_bundleInfo.Count == 0)
                    {
                        OnBundleDownloadFail(request, null);
                        return;
                    }
                    // Only the first entry of the returned bundle info is used; its URL is rebuilt
                    // from the CDN root plus the path listed under the same key.
                    BundleManifest mani = payload.m_bundleInfo.Values.ElementAt(0).m_manifest;
                    mani.Url = WebClientBridge.Instance.GetDomainWithKey("cdn_content_root_url") + "/" + payload.m_bundlePaths[payload.m_bundleInfo.Keys.ElementAt(0)];

                    // This is recorded before the download starts, so NameToManifestKey resolves
                    // the name even if the download later fails.
                    m_nameToManifest[payload.m_bundleInfo.Keys.ElementAt(0)] = mani;

                    BundleLoadTool.Instance.LoadAllBundles(mani,
                        () => OnBundleDownloadSuccess(request,
                            BundleLoadTool.Instance.GetAssetBundle(mani.Key), mani),
                        () => OnBundleDownloadFail(request, mani));
                });
        }

        private void OnBundleDownloadSuccess(BundleLoadRequest request, AssetBundle bundle, BundleManifest manifest)
        {
            // OnDestroy later uses this manifest key to find and unload the bundle.
            m_loadedAssetBundles[manifest.Key] = bundle;
            request.successCallback.Invoke(request);
        }

        private void OnBundleDownloadFail(BundleLoadRequest request, BundleManifest manifest)
        {
            request.failCallback.Invoke(request);
        }

        public void LoadBundles(List<BundleLoadRequest> requests, Action<DownloadStatus> onDownloadComplete)
        {
            StartCoroutine(LoadBundlesBatchInternal(requests, onDownloadComplete));
        }

        /// <summary>
        /// The counters are captured by the callbacks added to each request, so they change as
        /// downloads finish. An empty list skips the wait and reports SUCCESS before StartCoroutine
        /// returns.
        /// </summary>
        private IEnumerator LoadBundlesBatchInternal(List<BundleLoadRequest>requestsBatch, Action<DownloadStatus> onDownloadComplete)
        {
            int bundlesToLoadLeft = requestsBatch.Count;
            int bundlesFailed = 0;

            foreach (BundleLoadRequest request in requestsBatch)
            {
                // The callbacks are added with +=, so each request's own handlers still run
                // alongside the counting.
                request.successCallback += delegate (BundleLoadRequest sender)
                {
                    bundlesToLoadLeft--;
                };

                request.failCallback += delegate (BundleLoadRequest sender)
                {
                    bundlesToLoadLeft--;
                    bundlesFailed++;
                };

                LoadBundle(request);
            }

            // Polls once per frame until every request has called back.
            while (bundlesToLoadLeft > 0)
            {
                yield return new WaitForEndOfFrame();
            }

            DownloadStatus status;
            // Example: 3 requests with 1 failure give PARTIAL_SUCCESS, and 3 requests with 3
            // failures give FAILED.
            if (bundlesFailed == 0)
            {
                status = DownloadStatus.SUCCESS;
            }
            else if (bundlesFailed == requestsBatch.Count)
            {
                status = DownloadStatus.FAILED;
            }
            else
            {
                status =  DownloadStatus.PARTIAL_SUCCESS;
            }

            onDownloadComplete(status);
        }

        public T GetAsset<T>(string bundleId, string assetName) where T : UnityEngine.Object
        {
            // Tries the manifest key mapped from bundleId first, then bundleId itself, so both a
            // bundle name recorded by LoadBundle and a raw key resolve.
            T asset = BundleLoadTool.Instance.GetAssetFromBundle(NameToManifestKey(bundleId), assetName) as T;

            if (asset == null)
            {
                asset = BundleLoadTool.Instance.GetAssetFromBundle(bundleId, assetName) as T;
            }

            return asset;
        }

        public AssetBundle GetAssetBundle(string bundleId)
        {
            // Uses the same two-step lookup as GetAsset: the mapped manifest key first, then the
            // raw id.
            AssetBundle bundle = BundleLoadTool.Instance.GetAssetBundle(NameToManifestKey(bundleId));
            if (bundle == null)
            {
                bundle = BundleLoadTool.Instance.GetAssetBundle(bundleId);
            }

            return bundle;
        }

        /// <summary>
        /// Returns the stored manifest key for a name, or the name unchanged when no manifest was
        /// recorded for it.
        /// </summary>
        private string NameToManifestKey(string name)
        {
            string manifestKey = name;
            if (m_nameToManifest.ContainsKey(name))
            {
                manifestKey = m_nameToManifest[name].Key;
            }

            return manifestKey;
        }

        /// <summary>
        /// Looks up bundleId directly in m_loadedAssetBundles, which is keyed by manifest key,
        /// without mapping the name; when the key is absent, the coroutine ends at once.
        /// </summary>
        public IEnumerator GetAssetAsync<T>(string bundleId, string assetName, Action onLoaded)
        {
            if (m_loadedAssetBundles != null &&
                m_loadedAssetBundles.ContainsKey(bundleId))
            {
                var request= m_loadedAssetBundles[bundleId].LoadAssetAsync(assetName);
                yield return request;
            }
        }

        private void OnDestroy()
        {
             // Unload(false) keeps assets already loaded from the bundle alive, and the entry is
             // also removed from the shared container.
             foreach (KeyValuePair<string, AssetBundle> kvp in m_loadedAssetBundles)
            {
                AssetBundle b = null;
                if (BundleLoadTool.AssetBundleContainer.TryGetValue(kvp.Key, out b))
                {
                    b.Unload(false);
                    BundleLoadTool.AssetBundleContainer.Remove(kvp.Key);
                }
            }

            m_loadedAssetBundles.Clear();
            m_nameToManifest.Clear();
            // Clearing the cache lets Instance create a fresh loader on its next use.
            m_instance = null;
        }
    }
}
