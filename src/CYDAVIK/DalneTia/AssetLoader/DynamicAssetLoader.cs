/*
 * Loads Unity assets asynchronously from Resources, the web or asset bundles, and returns each
 * result through a callback that gets a success flag, the asset, the sender and the original
 * request. GetAsset picks a coroutine by the request's source. The Resources path prefixes a
 * folder name and instantiates GameObjects; the web path downloads with WWW and converts the data
 * to a texture, audio clip or sprite. The bundle path asks a web endpoint for the bundle's
 * manifest, loads the bundle through BundleLoadTool, then finds the asset by name. Each callback
 * goes through InvokeCallback, which reports exceptions thrown by the handler instead of letting
 * them escape the coroutine.
 */
using CYDAVIK.Bundles.V2;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CYDAVIK.DalneTia.AssetLoader
{
    public class DynamicAssetLoader : MonoBehaviour
    {

      /// <summary>
      /// Name of the web endpoint queried for bundle manifests and paths in DownloadAndLoadBundle.
      /// </summary>
      public static readonly string BUNDLE_PATH_ENDPOINT = "unity_get_bundles";
      /// <summary>
      /// These two Resources subfolders are prefixed to the partial path for
      /// RESOURCES_ALWAYS_IN_BUILD and PREFAB_FOR_BUNDLE_ONLY respectively.
      /// </summary>
      public static readonly string BUILD_ONLY_FOLDER_NAME = "!PrefabsForBuildOnly/";
      public static readonly string BUNDLE_ONLY_FOLDER_NAME = "!PrefabsForBundlesOnly/";
      /// <summary>
      /// The argument key under which the JSON-serialized argument array is sent to the endpoint.
      /// </summary>
      public static readonly string API_ENDPOINT_ARGUMENTS = "arguments";

        /// <summary>
        /// The original request is passed back to the handler, so one handler can tell several
        /// requests apart.
        /// </summary>
        public  delegate void GetAssetCallback<T>(bool isSuccess, T assetLoaded, object sender, AssetLoadRequest assetLoadRequest);

        public static DynamicAssetLoader instance { get; private set; }

        /// <summary>
        /// Every Awake overwrites instance, so with several components the last one awakened wins;
        /// instance stays null until one has awakened.
        /// </summary>
        void Awake()
        {
            instance = this;
        }

        [Obsolete("For loading from web use WebServicesWrapper and BundleStorage for other requests.")]
        public void GetAsset<T>(AssetLoadRequest loadRequest, GetAssetCallback<T> callback, object sender = null) where T : UnityEngine.Object
        {            
            // Validation failures call back before StartCoroutine returns, while successful loads
            // reach the callback only after the coroutine has yielded at least once.
            if (loadRequest.m_source == AssetSource.RESOURCES_ALWAYS_IN_BUILD || loadRequest.m_source == AssetSource.PREFAB_FOR_BUNDLE_ONLY)
            {
                StartCoroutine(WaitAssetFromResources<T>(loadRequest, callback, sender));
            }
            else if (loadRequest.m_source == AssetSource.LOAD_FROM_WEB)
            {
                StartCoroutine(WaitAssetFromWeb<T>(loadRequest, callback, sender));
            }
            else if (loadRequest.m_source == AssetSource.BUNDLE_FROM_CDN ||
                loadRequest.m_source == AssetSource.BUNDLE_FROM_PUBLIC_HTML ||
                loadRequest.m_source == AssetSource.BUNDLE_FROM_LOCAL_REPOSITORY ||
                loadRequest.m_source == AssetSource.BUNDLE_FROM_MY_SANDBOX)
            {
                StartCoroutine(WaitAssetFromBundle<T>(loadRequest, callback, sender));
            }
            else
            {
                // Unknown sources are only logged, and the callback is never called for them.
                Debug.LogError("GetImage, m_source invalid");
            }
        }

        protected IEnumerator WaitAssetFromResources<T>(AssetLoadRequest loadRequest, GetAssetCallback<T> callback,
        object sender) where T : UnityEngine.Object
        {
            UnityEngine.Object assetLoaded = null;
            // Example: RESOURCES_ALWAYS_IN_BUILD with "icons/coin" loads
            // "!PrefabsForBuildOnly/icons/coin"; any other source keeps the path unprefixed.
            string assetPath = loadRequest.m_partialAssetPath;

            if (loadRequest.m_source == AssetSource.RESOURCES_ALWAYS_IN_BUILD)
            {
                assetPath = BUILD_ONLY_FOLDER_NAME + assetPath;
            }
            
            else if (loadRequest.m_source == AssetSource.PREFAB_FOR_BUNDLE_ONLY)
            {
                assetPath = BUNDLE_ONLY_FOLDER_NAME + assetPath;
            }

            // The check runs after prefixing, so an empty or null partial path with a prefix added
            // still passes and Resources.Load is asked for the bare folder path.
            if (CheckParams(assetPath, callback) == false)
            {
                // With a null callback, DynamicInvoke in InvokeCallback throws, and that exception
                // is reported through ErrorHandler rather than thrown.
                InvokeCallback(false, null, sender, loadRequest, callback);
                yield break;
            }

            if (loadRequest != null)
            {
                // The "as T" cast yields null when the loaded object is not a T, and that case
                // counts as a failure below.
                assetLoaded = Resources.Load(assetPath, typeof(T)) as T;
            }

            // Waits one frame before instantiating the asset or calling back.
            yield return null;

            // A GameObject result is the instance returned by InstantiatePrefab, not the prefab
            // itself. A PERSISTENT lifecycle becomes isPersistent, and a sender that is not a
            // MonoBehaviour is passed as null.
            if (typeof(T) == typeof(GameObject))
            {
                bool isPersistent = false;
                if (loadRequest.m_assetLifeCycle == AssetLifeCycleType.PERSISTENT)
                {
                    isPersistent = true;
                }
                assetLoaded = PersistentExtention.InstantiatePrefab(sender as MonoBehaviour, assetLoaded as GameObject,  isPersistent);
            }

            // Success is judged on the final object, so a GameObject load fails if
            // InstantiatePrefab returns null.
            if (assetLoaded != null)
            {                
                InvokeCallback(true, assetLoaded as T, sender, loadRequest, callback);
            }
            else
            {
                InvokeCallback(false, assetLoaded as T, sender, loadRequest, callback);
                Debug.Log("WaitAssetFromResources, texture not found = " + assetPath);
            }
        }

        protected IEnumerator WaitAssetFromWeb<T>(AssetLoadRequest loadRequest,
            GetAssetCallback<T> callback, object sender) where T : UnityEngine.Object
        {
            string partialPathFromJson = loadRequest.m_partialAssetPath;
            if ( CheckParams(partialPathFromJson, callback) == false)
            {
                InvokeCallback(false, null, sender, loadRequest, callback);
                yield break;
            }

            // The using block disposes www on the normal path and on each yield break, because an
            // iterator runs its finally blocks when it ends.
            using (var www = new WWW(SetupClient(partialPathFromJson)))
            {
                yield return www;
                UnityEngine.Object assetLoaded = null;
                // A null error means the download succeeded, and the data is then converted
                // according to the requested type.
                if (www.error == null)
                {
                    Type type = typeof(T);
                    if (type == typeof(TextAsset))
                    {
                        // TextAsset is rejected explicitly, and any type other than Texture2D,
                        // AudioClip or Sprite fails in the else branch below.
                        Debug.LogError("DynamicAssetloader does not support to load TextAsset form LOAD_FROM_WEB");
                        InvokeCallback(false, assetLoaded as T, sender, loadRequest, callback);
                        yield break;
                    }
                    else if (type == typeof(Texture2D))
                    {
                        assetLoaded = www.texture;
                    }
                    else if (type == typeof(AudioClip))
                    {
                        assetLoaded = www.audioClip;
                    }
                    else if (type == typeof(Sprite))
                    {
                        // The sprite covers the whole texture, with its pivot at the bottom-left
                        // corner because Vector2.zero is a normalized pivot.
                        Sprite loadedSprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.zero);
                        loadedSprite.name = www.texture.name;
                        assetLoaded = loadedSprite;

                    }
                    else
                    {

                        Debug.LogError("Asset not found on web");
                        InvokeCallback(false, assetLoaded as T, sender, loadRequest, callback);
                        yield break;
                    }
                    // call back
                    assetLoaded.name = partialPathFromJson.Substring(partialPathFromJson.LastIndexOf('/') + 1);
                    InvokeCallback(true, assetLoaded as T, sender, loadRequest, callback);
                }
                else
                {
                    // The failure callback fires before the error is logged and tracked.
                    InvokeCallback(false, assetLoaded as T, sender, loadRequest, callback);
                    Debug.Log("WWW Error: " + www.error);
                    string msg = GetType().Name + ": We have error when we download " + typeof(T) + " url = " + www.url;
                    CYDAVIK.Error.V1.ErrorHandler.TrackError(CYDAVIK.Error.V1.ErrorCategory.CAN_NOT_LOAD_RES, "dynamic_asset_loader_can_not_load_res", partialPathFromJson, msg, www.error);
                }
            }
        }

        protected IEnumerator WaitAssetFromBundle<T>(AssetLoadRequest loadRequest,
            GetAssetCallback<T> callback, object sender) where T : UnityEngine.Object
        {
          // DownloadAndLoadBundle fills this empty manifest in place. An empty Key afterwards
          // means the request failed or no entry matched the bundle key.
          var bundleDescription = new BundleManifest();
          yield return StartCoroutine(DownloadAndLoadBundle(loadRequest, bundleDescription));

          if (string.IsNullOrEmpty(bundleDescription.Key))
          {
            InvokeCallback(false, null, sender, loadRequest, callback);
            yield break;
          }

            AssetBundle loadedBundle = BundleLoadTool.Instance.GetAssetBundle(bundleDescription.Key);
            if (loadedBundle == null)
            {
                InvokeCallback(false, null, sender, loadRequest, callback);
                yield break;
            }
            // Loads every asset of type T in the bundle and keeps the first one whose name equals
            // m_assetBundleKey, not m_bundleKey.
            T[] assets = loadedBundle.LoadAllAssets<T>();

            var asset = assets.FirstOrDefault(o => o.name == loadRequest.m_assetBundleKey);

            bool success = true;
            if (asset == null)
            {
                success = false;
            }

            InvokeCallback(success, asset, sender, loadRequest, callback);

            yield break;
        }

        protected bool CheckClient()
        {
            if (WebServicesWrapper.instance == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Without a wrapper or a "real_cdn_root_url" domain, a fixed fallback host is prefixed.
        /// Otherwise, absolute http, https or file paths are used as given, and any other path is
        /// appended to that root with no separator added.
        /// </summary>
        protected string SetupClient(string p_partialPathFromJson)
        {
            string url = string.Empty;
            if (WebServicesWrapper.instance == null ||
                string.IsNullOrEmpty(WebServicesWrapper.instance.GetDomainWithKey("real_cdn_root_url")))
            {

                // Use SA URL in editor only
                url = "http://content.example/" + p_partialPathFromJson;
            }
            else
            {
                if (p_partialPathFromJson.StartsWith("http:") || p_partialPathFromJson.StartsWith("https:") || p_partialPathFromJson.StartsWith("file:"))
                {
                    url = p_partialPathFromJson;
                }
                else
                {
                    url = WebServicesWrapper.instance.GetDomainWithKey("real_cdn_root_url") + p_partialPathFromJson;
                }
            }

            return url;
        }

        /// <summary>
        /// It is generic so that any delegate type can be checked; only an empty path and a null
        /// callback are rejected.
        /// </summary>
        protected bool CheckParams<T>(string partialPathFromJson, T callback)
        {
           
            if (string.IsNullOrEmpty(partialPathFromJson))
            {
                Debug.LogError("You cannot pass an empty Partial Path");
                return false;
            }

            if (callback == null)
            {
                Debug.LogError("You cannot pass a null CallBack");
                return false;
            }

            return true;
        }

        /// <summary>
        /// DynamicInvoke wraps a handler's exception in a TargetInvocationException, which is
        /// reported with the request's partial path and not rethrown.
        /// </summary>
        protected void InvokeCallback<T>(bool success, T result, object sender, AssetLoadRequest assetLoad, GetAssetCallback<T> callback)
        {
            try
            {
                callback.DynamicInvoke(success, result, sender, assetLoad);
            }
            catch (Exception e)
            {
                string msg = GetType().Name + ": We have error when we download " + typeof(T) + " assetLoad.m_partialAssetPath = " + assetLoad.m_partialAssetPath + " m= " + e.Message;
                CYDAVIK.Error.V1.ErrorHandler.TrackError(CYDAVIK.Error.V1.ErrorCategory.EXCEPTION_IN_LOAD_RES_CALLBACK, "dynamic_asset_loader_callback_error", assetLoad.m_partialAssetPath, msg, e);
            }
        }

        /// <summary>
        /// Runs until a callback sets proceed; the caller then sees the result only through the
        /// fields copied into manifest, whether or not the bundle loaded.
        /// </summary>
        private IEnumerator DownloadAndLoadBundle(AssetLoadRequest loadRequest, BundleManifest manifest)
        {
            // The platform argument is always sent as "android", whatever platform is running.
            string platform = "android";

            bool proceed = false;
            // Each outcome sets proceed, either directly or through the callbacks passed to
            // LoadAllBundles: failure, timeout, an empty payload, no matching key, or the bundle
            // load result. Otherwise the WaitUntil below would never finish.
            Action onFail = () =>
            {
              Debug.LogErrorFormat("Failed when fetching bundle key: {0}, variant: {1} and platform: {2} from endpoint {3}.", new object[] { loadRequest.m_bundleKey, loadRequest.m_variant, platform, BUNDLE_PATH_ENDPOINT });
              proceed = true;
            };
            Action onTimeout = () =>
            {
              Debug.LogErrorFormat("Timeout when fetching bundle key: {0}, variant: {1} and platform: {2} from endpoint {3}.", new object[] { loadRequest.m_bundleKey, loadRequest.m_variant, platform, BUNDLE_PATH_ENDPOINT });
              proceed = true;
            };
            System.Action<CYDAVIKWebServicesResponse<BundleManifestPayload>> onComplete = obj =>
            {
              // A null response or a false m_success is handled the same way as a request failure,
              // through onFail.
              if (obj != null && obj.m_success)
              {
                if (obj.m_payload.m_bundleInfo.Count == 0)
                {
                  Debug.LogErrorFormat("No bundle manifest was present when fetching bundle key: {0}, variant: {1} and platform: {2} from endpoint {3}.", new object[] { loadRequest.m_bundleKey, loadRequest.m_variant, platform, BUNDLE_PATH_ENDPOINT });
                  proceed = true;
                }
                else
                {
                  foreach (var property in obj.m_payload.m_bundleInfo)
                  {
                    if (property.Key == loadRequest.m_bundleKey)
                    {
                      // Fields are copied one by one into the caller's object, because assigning a
                      // new object to the parameter would not reach the caller.
                      var mf = (property.Value["manifest"] as BundleManifest);
                      manifest.Crc = mf.Crc;
                      manifest.isPermanent = mf.isPermanent;
                      manifest.IsRequired = mf.IsRequired;
                      manifest.Key = mf.Key;
                      manifest.labels = mf.labels;
                      manifest.Name = mf.Name;
                      manifest.PackageType = mf.PackageType;
                      manifest.StoragePriority = mf.StoragePriority;
                      manifest.Url = mf.Url;
                      manifest.Version = mf.Version;

                      // Stops at the first entry whose key matches the requested bundle key.
                      break;
                    }
                  }

                  if (!string.IsNullOrEmpty(manifest.Key))
                  {
                    // The manifest's Url is replaced with the CDN content root, a slash and this
                    // bundle's entry from m_bundlePaths.
                    manifest.Url = WebServicesWrapper.instance.GetDomainWithKey("cdn_content_root_url") + "/" + obj.m_payload.m_bundlePaths[loadRequest.m_bundleKey];

                    System.Action onManifestLoadFail = () =>
                    {
                      Debug.LogErrorFormat("Error when loading bundle manifest: bundle key: {0}, variant: {1} and platform: {2} from endpoint {3}.", new object[] { loadRequest.m_bundleKey, loadRequest.m_variant, platform, BUNDLE_PATH_ENDPOINT });
                      proceed = true;
                    };
                    System.Action onManifestLoadSucceeded = () =>
                    {
                      proceed = true;
                    };

                    // Here proceed is set only when LoadAllBundles calls one of these two
                    // callbacks.
                    BundleLoadTool.Instance.LoadAllBundles(manifest, onManifestLoadSucceeded, onManifestLoadFail);
                  }
                  else
                  {
                    // With no matching key, the method finishes with manifest.Key empty, which
                    // WaitAssetFromBundle treats as a failure.
                    proceed = true;
                  }
                }
              }
              else
              {
                onFail();
              }
            };
            Dictionary<string, string> bundleArgs = new Dictionary<string, string>();
            bundleArgs.Add("bundle_key", loadRequest.m_bundleKey);
            bundleArgs.Add("variant", loadRequest.m_variant);
            bundleArgs.Add("platform", platform);
            Dictionary<string, string> argsDict = new Dictionary<string, string>();
            // Example: key "shop", variant "v1" and version 1 serialize as
            // [[{"bundle_key":"shop","variant":"v1","platform":"android"}],1].
            object[] args = new object[2] { new object[] { bundleArgs }, loadRequest.m_bundleVersion };
            argsDict.Add(API_ENDPOINT_ARGUMENTS, JsonConvert.SerializeObject(args));

            // onFail serves both as the request's failure callback and as the fallback inside
            // onComplete.
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<BundleManifestPayload>>(BUNDLE_PATH_ENDPOINT, argsDict, onComplete, onFail, onTimeout, 2);
            // Checks proceed once per frame; if no callback ever sets it, this coroutine and
            // WaitAssetFromBundle never resume.
            yield return new WaitUntil(() => { return proceed; });
        }
    }
}
