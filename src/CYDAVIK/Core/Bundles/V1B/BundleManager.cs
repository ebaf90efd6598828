/*
 * Downloads asset bundles by URL as a persistent singleton and turns each bundle's main prefab
 * into a typed BundlePackage component. DownloadBundle first checks a URL-keyed bundle table;
 * otherwise it fetches the bundle from the web or through Unity's versioned cache.
 * ExtractMainAsset loads the prefab named after the package into a URL-keyed pending table, and
 * ExtractAssetComponent reads the component chosen by content type from it. The caller's success
 * action then receives that component, or null.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Ionic.Zlib;
using Ionic.Zip;

namespace CYDAVIK.Core.Bundles.V1B
{
	public class BundleManager : MonoBehaviour
	{
		private const string CONTAINER_NAME = "BundleManager";
		
		private static BundleManager m_instance;
		/// <summary>
		/// Set only in Awake, so it stays null until some BundleManager has woken.
		/// </summary>
		public static BundleManager instance
		{
			get{
				return m_instance;
			}
		}

		/// <summary>
		/// Holds the loaded main prefab for each URL, which the content-type switch reads its
		/// component from.
		/// </summary>
		private Dictionary<string, GameObject> m_pendingObjects = new Dictionary<string, GameObject>();

		//Prevent same file from being downloaded twice at the same time.
		//cache is shared between all systems.
		private Dictionary<string, AssetBundle> m_bundles = new Dictionary<string, AssetBundle>();
		private List<string> m_downloads = new List<string>();

		void Awake()
		{
			// A second manager destroys its own GameObject, so only the first one is kept as
			// instance.
			if(m_instance != null)
			{
				Debug.LogError("Duplicated Bundle Manager");
				Destroy(gameObject);
			}
			else
			{
				DontDestroyOnLoad(gameObject);
				m_instance = this;
			}
		}

		/// <summary>
		/// Does not check for an existing manager. The new object's Awake destroys a duplicate, so
		/// callers read instance first, as BundleLoadTool.Awake does.
		/// </summary>
		public static BundleManager Create()
		{
			var go = new GameObject(CONTAINER_NAME);
			var bm = go.AddComponent<BundleManager>();

			return bm;
		}

		public IEnumerator DownloadBundle(BundlePackageMetadata data, Action<BundlePackage> success, Action<BundlePackageMetadata> fail)
		{
			AssetBundle bundle = null;
			if(m_bundles.ContainsKey(data.m_url))
			{
				bundle = m_bundles[data.m_url];
			}
			else
			{
				// While the same URL is still downloading, a second request waits for that
				// download to end and then runs again, so it finds the bundle or fetches it anew.
				if(m_downloads.Contains(data.m_url))
				{
					yield return new WaitWhile(() => m_downloads.Contains(data.m_url));
					yield return StartCoroutine(DownloadBundle(data, success, fail));
					yield break;
				}
				m_downloads.Add(data.m_url);
				
				WWW www = null;
				// Temporary packages skip the cache. Permanent ones go through it, keyed by
				// version and crc, so raising the version forces a new download.
				if (data.m_packageType == PackageType.TEMPORARY)
				{
					Debug.Log(data.m_packageName + " is a temporary bundle. Fetching from web.");
					www = new WWW(data.m_url);
				}
				else
				{
					Debug.Log(data.m_packageName + " is a permanent bundle. Attempting to get from cache.");	
					www = WWW.LoadFromCacheOrDownload(data.m_url, data.m_version, data.m_crc);
				}
				
				yield return www;
				if(string.IsNullOrEmpty(www.error))
				{
					bundle = www.assetBundle;
					m_bundles.Add(www.url, bundle);
				}
				else
				{
					// On error the fail action runs and the method ends.
					Debug.LogError("WWW request for url " + www.url + "\nreturn error: \n" + www.error);
					m_downloads.Remove(data.m_url);
					www.Dispose();
					fail(data);
					yield break;
				}
				// Removing the URL after the request ends lets later calls try it again.
				m_downloads.Remove(data.m_url);
				www.Dispose();
			}

			BundlePackage bundledPackage = null;

			Debug.Log("bundle url: " + data.m_url +
			          " bundle type: " + data.m_bundleType);
			
			if(bundle != null)
			{
				// Each content type picks the BundlePackage subclass to read off the prefab. Any
				// other type throws NotSupportedException.
				switch (data.m_bundleType) 
				{
				case BundledContentType.AUDIO:
					yield return StartCoroutine(ExtractMainAsset(bundle, data));
					//Returns
					bundledPackage = ExtractAssetComponent<AudioBundlePackage>(m_pendingObjects[data.m_url]);

					
					break;

				case BundledContentType.LAYOUT:
					yield return StartCoroutine(ExtractMainAsset(bundle, data));
					//Returns
					bundledPackage = ExtractAssetComponent<LayoutBundlePackage>(m_pendingObjects[data.m_url]);
					
					break;

				case BundledContentType.TEXTURE:
					yield return StartCoroutine(ExtractMainAsset(bundle, data));
					//Returns
					bundledPackage = ExtractAssetComponent<TextureBundlePackage>(m_pendingObjects[data.m_url]);
					
					break;

				case BundledContentType.VIDEO:
					yield return StartCoroutine(ExtractMainAsset(bundle, data));
					//Returns
					bundledPackage = ExtractAssetComponent<VideoBundlePackage>(m_pendingObjects[data.m_url]);
					
					break;

					
				case BundledContentType.MIXED:
					yield return StartCoroutine(ExtractMainAsset(bundle, data));
					//Returns
					bundledPackage = ExtractAssetComponent<MixedBundlePackage>(m_pendingObjects[data.m_url]);
					
					break;
				default:
					throw new System.NotSupportedException("This type of package is not supported");
				}
				
			}

			// Unload(false) drops the bundle's compressed data but keeps the prefab and the
			// component already handed to the caller.
			success(bundledPackage);
			if(bundle != null)
			{
				bundle.Unload(false);
				m_bundles.Remove(data.m_url);
			}
		}//method

		/// <summary>
		/// The main asset must be a GameObject named exactly as the package. Its entry replaces any
		/// earlier prefab stored for the same URL.
		/// </summary>
		private IEnumerator ExtractMainAsset(AssetBundle bundle, BundlePackageMetadata metadata)
		{
			if(bundle == null)
			{
				Debug.LogWarning("The bundle passed into this method was null. The download process may have been interrupted");
				yield break;
			}
			
			var request = bundle.LoadAssetAsync(metadata.m_packageName, typeof(GameObject));
			yield return request;
			
			if(request != null && request.asset != null)
			{
				if(m_pendingObjects.ContainsKey(metadata.m_url))
				{
					m_pendingObjects[metadata.m_url] = request.asset as GameObject;
				}
				else
				{
					m_pendingObjects.Add(metadata.m_url, request.asset as GameObject);
				}
			}
			else
			{
				Debug.LogError("Request or request contents were null");
			}

		}//method

		/// <summary>
		/// Returns null when the prefab has no component of type T.
		/// </summary>
		private T ExtractAssetComponent<T>(GameObject container) where T: Component
		{

			T component = container.GetComponent<T>();
			
			return component;
		}

		/// <summary>
		/// Unload(false) keeps objects already loaded from each bundle.
		/// </summary>
		public void UnloadAll()
		{
			foreach(var x in m_bundles)
			{
				x.Value.Unload(false);
			}
		}

	}//class
}//namespace
