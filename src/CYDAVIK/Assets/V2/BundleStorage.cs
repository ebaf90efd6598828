/*
 * Loads a Unity object by bundle name and hands it to a caller's callback. The object can come
 * from Resources built into the player, from prefab folders that stand in for bundles, from an
 * asset bundle that is downloaded or read from the cache, or from a bundle whose location is first
 * fetched from a web API. GetUnityObject and GetInstantiatedGameObject start the coroutines.
 * WaitForUnityObject resolves the source and variant and then dispatches to
 * WaitForGetObjectFromResources or WaitForObjectFromBundle, while LOAD_FROM_API requests go
 * through WaitAssetFromBundle, which waits for DownloadAndLoadBundle to fill a shared
 * BundleManifest. The static instance exists only after Awake has run, and most callback calls are
 * wrapped so that a caller's exception is tracked rather than escaping the coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Bundles.V2;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Error.V1;
using CYDAVIK.Fonts.V1;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;
using AssetBundle = UnityEngine.AssetBundle;

namespace CYDAVIK.Assets.V2
{
	/// <summary>
	/// Runs its loading work through StartCoroutine, so it must live on an active GameObject for
	/// requests to progress.
	/// </summary>
	public class BundleStorage : MonoBehaviour
	{
		/// <summary>
		/// Sent as the second element of the JSON arguments array in DownloadAndLoadBundle and
		/// stored on every LOAD_FROM_API request.
		/// </summary>
		public const	int BUNDLE_VERSION_CODE = 1;
		/// <summary>
		/// Used both as the API endpoint for manifest lookups and in every error log that
		/// DownloadAndLoadBundle writes.
		/// </summary>
		public const	string BUNDLE_PATH_ENDPOINT =  "unity_get_bundles";
		/// <summary>
		/// The fixed variant given to every LOAD_FROM_API request and sent as the "variant"
		/// argument.
		/// </summary>
		public const	string BUNDLE_VARIANT = "THIS_VERSIONS_VARIANT";
		/// <summary>
		/// The form key under which the JSON-serialized argument array is posted.
		/// </summary>
		public const	string API_ENDPOINT_ARGUMENTS = "arguments";
		
		/// <summary>
		/// Stays null until Awake runs, and a later Awake on another copy replaces it.
		/// </summary>
		public static BundleStorage instance
		{
			get;
			private set;
		}

		void Awake()
		{
			instance = this;
		}

		/// <summary>
		/// The callback receives success, the resulting object (null on failure) and the request
		/// that describes what was asked for.
		/// </summary>
		public delegate void GetGameObjectCallback(bool isSuccess, GameObject gameObject, AssetBundleRequest request);

		public delegate void GetGameObjectListCallback(bool isSuccess, List<GameObject> gameObject, List<AssetBundleRequest> requestList);

		public delegate void GetUnityObjectCallback<T>(bool isSuccess, T gameObject, AssetBundleRequest request)  where T : UnityEngine.Object;

		/// <summary>
		/// Lets a caller yield until loading finishes, then passes a fresh Instantiate copy of the
		/// loaded object on success and null otherwise.
		/// </summary>
		public IEnumerator WaitForGameObject(string bundleName, GetGameObjectCallback callback = null, string assetNameOrEmptyIfSameAsBundleName = null, object sender = null, bool inBackground = false, bool loadBundleOnlyDoNotInstantiate = false, AssetSourceType recomendedSource = AssetSourceType.REGULAR)
		{
		    bool unityObjectRetrieved = false;
		    // The coroutine does not end until the wrapping callback has raised this flag, so the
		    // caller's callback has run before control returns.
		    var waitUntilInnerCallbackFired = new WaitUntil(() => unityObjectRetrieved);
		    GetUnityObjectCallback<GameObject> unityObjectCallback = (isSuccess, gameObject, request) =>
		    {
		        if (callback != null)
		        {
		            callback(isSuccess, isSuccess ? Instantiate(gameObject) : null, request);
		        }

		        // Raised only after the caller's callback returns.
		        unityObjectRetrieved = true;
		    };

		    yield return WaitForUnityObject(
		        bundleName, unityObjectCallback,
                assetNameOrEmptyIfSameAsBundleName, sender,
                inBackground, loadBundleOnlyDoNotInstantiate,
                recomendedSource);

		    yield return waitUntilInnerCallbackFired;
		}

		/// <summary>
		/// Builds the request, lets AssetPathConfig decide the real source, and takes one of three
		/// routes: a direct Resources.Load, the prefab-folder route, or a bundle download.
		/// </summary>
		public IEnumerator WaitForUnityObject<T>(string bundleName, GetUnityObjectCallback<T> callback, string assetNameOrEmptyIfSameAsBundleName = null, object sender = null, bool inBackground = false, bool loadBundleOnlyDoNotInstantiate = false, AssetSourceType recomendedSource = AssetSourceType.REGULAR)
		where T :UnityEngine.Object

		{
			var requestInfo = new AssetBundleRequest(bundleName, assetNameOrEmptyIfSameAsBundleName, recomendedSource, sender);
			requestInfo.inBackground = inBackground;
			requestInfo.loadBundleOnlyDoNotInstantiate = loadBundleOnlyDoNotInstantiate;
			requestInfo.sender = sender;
			// The detected source can differ from the recommended one, and every later branch uses
			// the detected value.
			requestInfo.targetAssetBundleSource = AssetPathConfig.instance.DetectTargetAssetsSource(recomendedSource);

			if (requestInfo.targetAssetBundleSource == AssetSourceType.RESOURCES_ALWAYS_IN_BUILD)
			{
				// Waits one frame, so in this branch the callback never fires in the same frame as
				// the call.
				yield return null;
				string assetPath;
				// The asset name is used only when it is set and is not a substring of the bundle
				// name. For example, bundle "ui_shop" with asset "shop" loads "ui_shop", but asset
				// "icon" loads "icon".
				if (!string.IsNullOrEmpty(requestInfo.assetName) && !requestInfo.bundleName.Contains(requestInfo.assetName))
				{
					assetPath = requestInfo.assetName;
				}
				else
				{
					assetPath = requestInfo.bundleName;
				}

				requestInfo.fullPath = AssetPathConfig.instance.GetFullAssetBundlePath(assetPath, requestInfo.targetAssetBundleSource);
				// Resources.Load returns null when nothing of type T is at that path, which
				// becomes a failure report.
				T result = Resources.Load<T>(requestInfo.fullPath);
				if (callback != null)
				{
					callback(result != null, result, requestInfo);
				}
			}
			else
			{
				// A null result means no variant could be chosen for this bundle and asset, which
				// ends the request as a failure.
				requestInfo.variant = AssetBundleVariantSelector.instance.SelectBundleName(bundleName, requestInfo.assetName, recomendedSource);

				if (requestInfo.variant == null)
				{
					try
					{
						if (callback != null)
						{
							callback(false, null, requestInfo);
						}
					} catch (Exception exception)
					{
						
						string msg = GetType().Name + ": Callback's unhandled excpetion when we can not load bundle = " + requestInfo.variant + " m= " + exception.Message;
						ErrorHandler.TrackError(ErrorCategory.EXCEPTION_IN_LOAD_RES_CALLBACK,
							"CallBackHandleIncorectlyCaseWhenBundleNotFinded", requestInfo.bundleName, msg, exception);
					}

					yield break;
				}

				// Only the Resources-based route reads fullPath. WaitForObjectFromBundle builds
				// its own download URL.
				requestInfo.fullPath = AssetPathConfig.instance.GetFullAssetBundlePath(requestInfo.variant, requestInfo.targetAssetBundleSource);

				// PREFAB_FOR_BUNDLE_ONLY reads prefab copies from Resources. Every other source
				// downloads a real bundle.
				if (requestInfo.targetAssetBundleSource == AssetSourceType.PREFAB_FOR_BUNDLE_ONLY)
				{
					yield return WaitForGetObjectFromResources(requestInfo, callback);
				}
				else
				{
					yield return WaitForObjectFromBundle(requestInfo, callback);
				}
			}
		}

		/// <summary>
		/// Handles LOAD_FROM_API. The asset name defaults to the bundle name, the source is forced
		/// to LOAD_FROM_WEB with the constant variant and version code, and success depends on the
		/// manifest lookup yielding a key.
		/// </summary>
		public IEnumerator WaitAssetFromBundle<T>(string bundleName, GetUnityObjectCallback<T> callback = null, string assetNameOrEmptyIfSameAsBundleName = null, object sender = null, bool inBackground = false, bool loadBundleOnlyDoNotInstantiate = false, AssetSourceType recomendedSource = AssetSourceType.REGULAR) where T : UnityEngine.Object
		{
			assetNameOrEmptyIfSameAsBundleName = !string.IsNullOrEmpty(assetNameOrEmptyIfSameAsBundleName) ? assetNameOrEmptyIfSameAsBundleName : bundleName;
			var requestInfo = new AssetBundleRequest(bundleName, assetNameOrEmptyIfSameAsBundleName, recomendedSource, sender);
			requestInfo.inBackground = inBackground;
			requestInfo.loadBundleOnlyDoNotInstantiate = loadBundleOnlyDoNotInstantiate;
			requestInfo.sender = sender;
			requestInfo.targetAssetBundleSource = AssetSourceType.LOAD_FROM_WEB;
			requestInfo.variant = BUNDLE_VARIANT;
			requestInfo.bundleVersionCode = BUNDLE_VERSION_CODE;
			
			var manifest = new BundleManifest();
			// Yielding the started coroutine suspends this one until the manifest lookup and the
			// bundle load have both settled.
			yield return StartCoroutine(DownloadAndLoadBundle(requestInfo, manifest));

			// Key is filled only when the API response listed this bundle name, so an empty key
			// covers a failed request, a timeout and a missing entry alike.
			if (string.IsNullOrEmpty(manifest.Key))
			{
				InvokeCallback(false, null, sender, requestInfo, callback);
			}
			else
			{
				// Relies on BundleLoadTool having registered the bundle under the manifest key
				// during DownloadAndLoadBundle.
				AssetBundle bundle =  CYDAVIK.Bundles.V2.BundleLoadTool.Instance.GetAssetBundle(manifest.Key);
				UnityEngine.Object[] assets = bundle.LoadAllAssets();
				// Picks the first asset of type T whose name matches exactly. If a bundle holds a
				// Texture2D and a Sprite both named "icon", asking for Sprite returns the Sprite.
				T assetLoaded = assets.OfType<T>().FirstOrDefault(asset => asset.name == requestInfo.assetName);

				bool found = true;
				if (assetLoaded == null)
				{
					found = false;
				}

				InvokeCallback(found, assetLoaded, sender, requestInfo, callback);
			}
			
		}

		/// <summary>
		/// Calls through DynamicInvoke and only logs a warning on failure. A null callback also
		/// fails here and ends up as that warning, and an exception thrown by the callback arrives
		/// wrapped in TargetInvocationException.
		/// </summary>
		private void InvokeCallback<T>(bool success, T result, object sender, AssetBundleRequest assetLoad, GetUnityObjectCallback<T> callback) where T : UnityEngine.Object
		{
			try
			{
				callback.DynamicInvoke(success, result, assetLoad);
			} 
			catch (Exception e)
			{
				string msg = string.Format("{0}: We have error when we download assetLoad.fullPath = {1}, error message: {2}", GetType().Name, assetLoad.fullPath, e.Message);
				Debug.LogWarning(msg);
			}
		}
		
		/// <summary>
		/// Asks the bundle endpoint for this bundle's manifest and copies the matching entry into
		/// the manifest object passed in, because a coroutine cannot return a value. It then waits
		/// until some handler reports completion.
		/// </summary>
		private IEnumerator DownloadAndLoadBundle(AssetBundleRequest loadRequest, BundleManifest manifest)
		{
			string platform = "android";
			// Shared by every handler lambda. Each exit path sets it; a path that did not would
			// leave the WaitUntil below waiting forever.
			bool proceed = false;

			Action onFail = () =>
			{
				Debug.LogErrorFormat("Failed when fetching bundle key: {0}, variant: {1} and platform: {2} from endpoint {3}.", loadRequest.bundleName, loadRequest.variant, platform, BUNDLE_PATH_ENDPOINT);
				proceed = true;
			};

			Action onTimeout = () =>
			{
				Debug.LogErrorFormat("Timeout when fetching bundle key: {0}, variant: {1} and platform: {2} from endpoint {3}.", loadRequest.bundleName, loadRequest.variant, platform, BUNDLE_PATH_ENDPOINT);
				proceed = true;
			};

			Action<CYDAVIKWebServicesResponse<BundleManifestPayload>> onComplete = (response) =>
			{
				if (response != null &&
					response.m_success)
				{
					// A successful response with no bundle entries is logged and ends the wait
					// with Key still empty.
					if (response.m_payload.m_bundleInfo.Count == 0)
					{
						Debug.LogErrorFormat("No bundle manifest was present when fetching bundle key: {0}, variant: {1} and platform: {2} from endpoint {3}."
							, loadRequest.bundleName, loadRequest.variant, platform, BUNDLE_PATH_ENDPOINT);
						proceed = true;
						return;
					}
		     	
					// Stops at the first entry whose key equals the bundle name. That entry is
					// expected to contain a "manifest" item, because the indexer throws when the
					// item is absent.
					foreach (KeyValuePair<string, Dictionary<string,BundleManifest>> keyValuePair in response.m_payload.m_bundleInfo)
					{
						if(keyValuePair.Key == loadRequest.bundleName)
						{
							var manifestData = keyValuePair.Value["manifest"];
							// Copies field by field into the caller's object, because assigning a
							// new object to the parameter would not be seen by
							// WaitAssetFromBundle.
							manifest.Crc = manifestData.Crc;
							manifest.isPermanent = manifestData.isPermanent;
							manifest.IsRequired = manifestData.IsRequired;
							manifest.Key = manifestData.Key;
							manifest.labels = manifestData.labels;
							manifest.Name = manifestData.Name;
							manifest.PackageType = manifestData.PackageType;
							manifest.StoragePriority = manifestData.StoragePriority;
							manifest.Url = manifestData.Url;
							manifest.Version = manifestData.Version;
							break;
						}
					}

					if (!string.IsNullOrEmpty(manifest.Key))
					{
						// Replaces the manifest URL with the CDN root, a slash and this bundle's
						// path from m_bundlePaths. A root R and a path "b/x" give "R/b/x".
						manifest.Url = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl) + "/" + response.m_payload.m_bundlePaths[loadRequest.bundleName];

						Action onBundleLoadError = () =>
						{
							Debug.LogErrorFormat("Error when loading bundle manifest: bundle key: {0}, variant: {1} and platform: {2} from endpoint {3}."
								, loadRequest.bundleName, loadRequest.variant, platform, BUNDLE_PATH_ENDPOINT);
							proceed = true;
						};

						Action onBundleLoadSuccess = () =>
						{
							proceed = true;
						};

						// On this path the wait ends only when BundleLoadTool reports success or
						// error.
						BundleLoadTool.Instance.LoadAllBundles(manifest, onBundleLoadSuccess, onBundleLoadError);
					}
					else
					{
						proceed = true;
					}
				}
				else
				{
					onFail();
				}
			};
			
			var bundleArgs = new Dictionary<string, string>
			{
				{"bundle_key", loadRequest.bundleName},
				{"variant", loadRequest.variant},
				{"platform", platform}
			};
			
			var argsDict = new Dictionary<string, string>();
			// Serializes to an array of two elements: a one-item list of the argument dictionary,
			// then the version code, as in
			// [[{"bundle_key":"shop","variant":…,"platform":"android"}],1].
			object[] args = {new []{bundleArgs},loadRequest.bundleVersionCode};
			argsDict.Add(API_ENDPOINT_ARGUMENTS,JsonConvert.SerializeObject(args));
			
			WebServicesWrapper.instance.ApiRequestWithEndpoint(BUNDLE_PATH_ENDPOINT, argsDict, onComplete, onFail, onTimeout, 2);
			// Resumes only after one of the completion, failure, timeout or bundle-load handlers
			// has set the flag.
			yield return new WaitUntil(() => proceed == true);
		}

		/// <summary>
		/// Loads through GetUnityObject and gives the caller a new instance, or null on failure,
		/// rather than the loaded asset itself.
		/// </summary>
		public void GetInstantiatedGameObject(string bundleName, GetGameObjectCallback callback = null, string assetNameOrEmptyIfSameAsBundleName = null, object sender = null, bool inBackground = false, bool loadBundleOnlyDoNotInstantiate = false, AssetSourceType recomendedSource = AssetSourceType.REGULAR)
		{
			// A null callback is accepted only for a background, load-only request. For example,
			// inBackground true with loadBundleOnlyDoNotInstantiate false and no callback logs an
			// error and loads nothing.
			if (callback == null && (!inBackground || !loadBundleOnlyDoNotInstantiate))
			{
				Debug.LogError("It seems callback for this params can not be null!!!");
				return;
			}

			GetUnityObjectCallback<GameObject> wrapperCallback = (isSuccess, unityObject, request) =>
			{
				GameObject gameObject = null;
				if (isSuccess)
				{
					// Prefab-folder requests are instantiated again from their Resources path
					// instead of from the object that was passed in.
					if (request.targetAssetBundleSource == AssetSourceType.PREFAB_FOR_BUNDLE_ONLY)
					{
						gameObject = InstantiatePrefabByName(request);
					}
					else
					{
						gameObject = Instantiate(unityObject);

						// Fonts are restored only on this branch, not on instances made by
						// InstantiatePrefabByName.
						RuntimeFontRestorer.instance.RestoreFonts(gameObject, null, null);
					}
				}
				
				if (callback != null)
				{
					// Success is judged by whether an instance was created, so a load that
					// succeeded but could not be instantiated is reported as failure.
					callback(gameObject != null, gameObject, request);
				}
			};

			GetUnityObject(bundleName, wrapperCallback, assetNameOrEmptyIfSameAsBundleName, sender, inBackground, loadBundleOnlyDoNotInstantiate, recomendedSource);
		}

		/// <summary>
		/// Unlike GetInstantiatedGameObject, a missing callback is only logged here and loading
		/// still starts.
		/// </summary>
		public void GetUnityObject<T>(string bundleName, GetUnityObjectCallback<T> callback, string assetNameOrEmptyIfSameAsBundleName = null, object sender = null, bool inBackground = false, bool loadBundleOnlyDoNotInstantiate = false, AssetSourceType recomendedSource = AssetSourceType.REGULAR) where T :UnityEngine.Object
		{
			if (callback == null)
			{
				if (!inBackground || !loadBundleOnlyDoNotInstantiate)
				{
					Debug.LogError("It seems callback for this params can not be null!!!");
				}
			}

			// LOAD_FROM_API goes through the web manifest route, and every other source goes
			// through the usual source detection.
			if (recomendedSource == AssetSourceType.LOAD_FROM_API)
			{
				StartCoroutine(WaitAssetFromBundle(bundleName, callback, assetNameOrEmptyIfSameAsBundleName, sender, inBackground, loadBundleOnlyDoNotInstantiate, recomendedSource));
			}
			else
			{
				StartCoroutine(WaitForUnityObject(bundleName, callback, assetNameOrEmptyIfSameAsBundleName, sender, inBackground, loadBundleOnlyDoNotInstantiate, recomendedSource));
			}
		}

		/// <summary>
		/// Overload that takes the source as the third positional argument and forwards to the main
		/// overload.
		/// </summary>
		public void GetUnityObject<T>(string bundleName, GetUnityObjectCallback<T> callback, AssetSourceType recomendedSource,
			string assetNameOrEmptyIfSameAsBundleName = null, object sender = null, bool inBackground = false, bool loadBundleOnlyDoNotInstantiate = false) where T :UnityEngine.Object
		{
			GetUnityObject(bundleName, callback, assetNameOrEmptyIfSameAsBundleName, sender, inBackground, loadBundleOnlyDoNotInstantiate, recomendedSource);
		}

		/// <summary>
		/// Downloads or reads the cached bundle that matches the chosen variant, loads the named
		/// asset from it, unloads the bundle, and reports the result.
		/// </summary>
		private IEnumerator WaitForObjectFromBundle<T>(AssetBundleRequest requestInfo, GetUnityObjectCallback<T> callback) where T :UnityEngine.Object
		{
			// The loop waits until Unity's cache reports ready before any cache-backed download is
			// attempted.
			while (!Caching.ready)
			{
				yield return null;
			}

			string nameWithFullVariant = requestInfo.variant;
			AssetInfoStorage infoStorage = AssetBundleVariantSelector.instance.GetOrLoadBundleInfoStorage(requestInfo.targetAssetBundleSource);
			requestInfo.bundleDescriptionWhenBuild = infoStorage.GetDescritption(requestInfo.variant);

			// The file name is the variant plus the build key. Variant "shop_hd" with keyTemp "k1"
			// gives "shop_hd.k1".
			string url = AssetPathConfig.instance.GetFullAssetBundlePath(nameWithFullVariant + "." + requestInfo.bundleDescriptionWhenBuild.keyTemp, requestInfo.targetAssetBundleSource);

			// Local repository paths are turned into file URLs, and "/Assets/../" is collapsed to
			// "/".
			if (requestInfo.targetAssetBundleSource == AssetSourceType.BUNDLE_FROM_LOCAL_REPOSITORY)
			{
				Debug.LogError("Critical error: you try load bundle from local git repository on mobile device???");
				url = "file://" + url;
				url = url.Replace("/Assets/../", "/");
			}

			T bundleGameObejct = null;
			AssetBundle bundle = null;
			WWW www = null;
			if (requestInfo.bundleDescriptionWhenBuild.isPermanent)
			{
				Debug.Log("Load bundle from cache =url " + url);
				// The same crc serves as both the cache version and the checksum, so a changed crc
				// makes Unity treat the bundle as a new version.
				www = WWW.LoadFromCacheOrDownload(url, (int)requestInfo.bundleDescriptionWhenBuild.crc, requestInfo.bundleDescriptionWhenBuild.crc);
			}
			else
			{
				Debug.Log("Load bundle NOT from cache url = " + url);
				www = new WWW(url);
			}

			yield return www;

			if (string.IsNullOrEmpty(www.error))
			{
				bundle = www.assetBundle;

				// A null bundle without an error is only logged. The code then reaches the final
				// callback, which reports failure.
				if (bundle == null)
				{
					Debug.LogError("bundle==null");
				}
			}
			else
			{
				Debug.LogError("www.error = " + www.error);
				string msg = GetType().Name + ": We have error when we download bundle requestInfo.variant = " + requestInfo.variant;
				ErrorHandler.TrackError(ErrorCategory.CAN_NOT_LOAD_RES, "CannotLoadPreab", requestInfo.bundleName, msg);
				Debug.LogError(msg + " " + www.url + "\n" + "return error: \n" + www.error);

				
				try
				{
					if (callback != null)
					{
						callback(false, bundleGameObejct, requestInfo);
					}
				} catch (Exception exception)
				{	
					string msg2 = GetType().Name + ": Callback's unhandled excpetion when we can not load bundle = " + requestInfo.variant;
					ErrorHandler.TrackError(ErrorCategory.EXCEPTION_IN_LOAD_RES_CALLBACK, "CallbacksUnhandledExcpetionWhenCanNotLoadBundle", requestInfo.bundleName, msg2, exception);
				}

				// Stops after the failure callback so the code below never touches a failed
				// download.
				yield break;
			}

		
			// Disposes the request after the bundle has been taken from it.
			www.Dispose();
		
			if (bundle != null)
			{
				string targetAssetName;
				// Unlike the Resources route, there is no substring check: a set asset name always
				// wins.
				if (!string.IsNullOrEmpty(requestInfo.assetName))
				{
					targetAssetName = requestInfo.assetName;
				}
				else
				{
					targetAssetName = requestInfo.bundleName;
				}

				bundleGameObejct = bundle.LoadAsset<T>(targetAssetName);

				// Unload(false) frees the bundle but keeps the asset just loaded from it alive for
				// the callback.
				bundle.Unload(false);
			}
			else
			{
				Debug.LogError("WaitForGetInstantiateGameObjectBundle sender==null");
			}

			try
			{
				if (callback != null)
				{
					callback(bundleGameObejct != null, bundleGameObejct, requestInfo);
				}
			} catch (Exception exception)
			{
				string msg = GetType().Name + ": We have error when we download bundle requestInfo.variant = " + requestInfo.variant;
				ErrorHandler.TrackError(ErrorCategory.EXCEPTION_IN_LOAD_RES_CALLBACK, "HandleBundleLoadError", requestInfo.bundleName, msg, exception);
			}
		}

		/// <summary>
		/// Loads a prefab copy from "!PrefabsForBundlesOnly/&lt;variant&gt;/&lt;asset&gt;" in
		/// Resources after one frame.
		/// </summary>
		private IEnumerator WaitForGetObjectFromResources<T>(AssetBundleRequest requestInfo, GetUnityObjectCallback<T> callback)
		where T :UnityEngine.Object
		{
			yield return null;
			// A background, load-only request reports success with a null object and stops,
			// because the prefab already ships in the build.
			if (requestInfo.loadBundleOnlyDoNotInstantiate && requestInfo.inBackground)
			{
				Debug.LogWarning("Skip loading object in prefab and because it is 'loadBundleOnlyDoNotInstantiate' and 'inBackground' - because it is no sense - object already in build");
				try
				{
					if (callback != null)
					{
						callback(true, null, requestInfo);
					}

					yield break;
				} catch (Exception exception)
				{
					string msg = GetType().Name + ": We have error when we download bundle requestInfo.variant = " + requestInfo.variant;
					ErrorHandler.TrackError(ErrorCategory.EXCEPTION_IN_LOAD_RES_CALLBACK, "ErrorWneSkipPrefabInBackgroundLoading", requestInfo.bundleName, msg, exception.StackTrace);
				}
			}

			// The variant is resolved again here from the detected source, not from the
			// recommended one.
			string nameWithFullVariant = AssetBundleVariantSelector.instance.SelectBundleName(requestInfo.bundleName, requestInfo.assetName, requestInfo.targetAssetBundleSource);

			var  unityObject = Resources.Load<T>("!PrefabsForBundlesOnly/" + nameWithFullVariant + "/" + requestInfo.assetName);

			try
			{
				if (callback != null)
				{
					callback(unityObject != null, unityObject, requestInfo);
				}
			} catch (Exception e)
			{
				Debug.LogException(e);
				string msg = GetType().Name + ": We have error when we download bundle requestInfo.variant = " + requestInfo.variant + " m= " + e.Message;
				ErrorHandler.TrackError(ErrorCategory.EXCEPTION_IN_LOAD_RES_CALLBACK, "ErrorWneSkipPrefabInBackgroundLoading", requestInfo.bundleName, msg, e.StackTrace);
			}
		}

		/// <summary>
		/// Instantiates the prefab copy from the same Resources path that
		/// WaitForGetObjectFromResources loads, and tracks and logs an error when nothing was
		/// created.
		/// </summary>
		private GameObject InstantiatePrefabByName(AssetBundleRequest requestInfo)
		{
			GameObject resultGameObect = null;

			string nameWithFullVariant = AssetBundleVariantSelector.instance.SelectBundleName(requestInfo.bundleName, requestInfo.assetName, requestInfo.targetAssetBundleSource);

			// Uses the requesting MonoBehaviour for the instantiation when the sender is one, and
			// this component otherwise.
			MonoBehaviour sender = requestInfo.sender != null && requestInfo.sender is MonoBehaviour ? (MonoBehaviour)requestInfo.sender : this;
			Debug.Log("Try load from Resources prebab = " + nameWithFullVariant);

			resultGameObect = sender.InstantiatePrefabByName("!PrefabsForBundlesOnly/" + nameWithFullVariant + "/" + requestInfo.assetName, false);

			if (resultGameObect == null)
			{
				string msg = GetType().Name + ": Can not load prefab for requestInfo.variant = " + requestInfo.variant + " bundleName = " + requestInfo.bundleName + " assetName = " + requestInfo.assetName;
				ErrorHandler.TrackError(ErrorCategory.CAN_NOT_LOAD_RES, "CannotLoadPreab", requestInfo.bundleName, msg);
				Debug.LogError(msg);
			}

			return resultGameObect;
		}
	}
}
