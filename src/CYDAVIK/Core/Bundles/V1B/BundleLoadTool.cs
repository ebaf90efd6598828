/*
 * Keeps one persistent loader object that passes each package in a manifest to BundleManager in
 * turn and stores the returned BundlePackage components by name. LoadBundle stores the container
 * and the caller's callbacks, then the private LoadAllBundles coroutine downloads the packages one
 * after another. BundleManager answers through DownloadFinished or DownloadFailed, which fill the
 * package table and the failed list and pick which caller callback runs. Each new load replaces
 * the stored container and the failed list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
namespace CYDAVIK.Core.Bundles.V1B
{
	public class BundleLoadTool : MonoBehaviour 
	{
		public static readonly string CONTAINER_NAME = "BundleLoadToolContainer";
		
		private BundledSystemContainer m_bundledSystemContainer;
		public BundledSystemContainer bundledSystemContainer
		{
			get
			{
				return m_bundledSystemContainer;
			}
		}

		public List<BundlePackageMetadata> packagesMetadata
		{
			get
			{
				// Reads through the container stored by LoadBundle, so it only works after that
				// call.
				return m_bundledSystemContainer.m_manifest.m_packages;
			}
		}

		private List<BundlePackageMetadata> m_failedPackages;
		public List<BundlePackageMetadata> failedPackages
		{
			get
			{
				return m_failedPackages;
			}
		}

		private static BundleLoadTool m_instance;
		public static BundleLoadTool instance
		{
			get{
				// Lazily creates the loader the first time it is asked for.
				if(m_instance == null)
				{
					return Create();
				}
				return m_instance;
			}
		}

		/// <summary>
		/// Keyed by package name, because DownloadFinished and DownloadFailed only get the package
		/// back. One load gives every package the same three actions, and a later load that uses
		/// the same names overwrites them.
		/// </summary>
		private Dictionary<string, Action> m_successCallbacks = new Dictionary<string, Action>();
		private Dictionary<string, Action> m_partialSuccessCallbacks = new Dictionary<string, Action>();
		private Dictionary<string, Action> m_failureCallbacks = new Dictionary<string, Action>();

		private Dictionary<string, BundlePackage> m_bundlePackageTable = new Dictionary<string, BundlePackage>();
		private int m_loadedPackageCount;
		private int m_expectedPackageCount;


		private GameObject m_pendingObject;
		protected AssetBundle m_loadedBundle;
		private WWW m_www;
		private bool m_isDownloading = false;

		private BundleManager m_manager;

		/// <summary>
		/// Survives scene changes and reuses the BundleManager singleton, creating one only if none
		/// has woken yet. Every download depends on m_manager being set here.
		/// </summary>
		void Awake()
		{
			DontDestroyOnLoad(gameObject);
			m_manager = BundleManager.instance;
			if(m_manager == null)
			{
				m_manager = BundleManager.Create();
			}
		}

		public static BundleLoadTool Create()
		{
			GameObject go = null;
			// A second call returns the existing instance instead of building another container
			// object.
			if(m_instance == null)
			{
				go = new GameObject(CONTAINER_NAME);
				m_instance = go.AddComponent<BundleLoadTool>();
			}
			else
			{
				Debug.Log("BundleLoadTool: Did not create new instance, because existing instance was found. Returning.");
			}
			return m_instance;
		}

		/// <summary>
		/// Returns null both when the name is unknown and when the stored package is not of type T,
		/// because the lookup uses an 'as' cast.
		/// </summary>
		public T GetBundlePackage<T>(string packageName) where T: BundlePackage
		{
			if(m_bundlePackageTable.ContainsKey(packageName))
			{
				return m_bundlePackageTable[packageName] as T;
			}
			Debug.Log("Package not found:" + packageName);

			return null;
		}
		public void RemovePackage(string packageName)
		{
			if(m_bundlePackageTable.ContainsKey(packageName))
			{
				m_bundlePackageTable.Remove(packageName);
			}
		}



		/// <summary>
		/// Overwrites every package's URL with path and fetches it through Unity's cache, keyed by
		/// version and crc. onFinish runs once per package with that package's result.
		/// </summary>
		public IEnumerator DownloadBundles(BundledSystemContainer bsContainer, string path, Action<bool> onFinish)
		{
			foreach(BundlePackageMetadata m in bsContainer.m_manifest.m_packages)
			{
				m.m_url = path;
				WWW www = WWW.LoadFromCacheOrDownload(m.m_url, m.m_version, m.m_crc);
				yield return www;

				//Callbacks.
				bool isSuccess = false;
				if(!string.IsNullOrEmpty(www.error))
				{
					Debug.Log (www.error);
				}
				else
				{
					if(www.assetBundle == null)
					{
						Debug.LogError("www.assetBundle == null");
					}
					else
					{
						// Unload(true) also destroys any objects loaded from the bundle, so this
						// pass only fills the cache and keeps nothing in memory.
						www.assetBundle.Unload(true);
						isSuccess = true;
					}
				}//else
				www.Dispose();

				if(onFinish != null)
				{
					onFinish(isSuccess);
				}
			}//foreach
		}//method

		/// <summary>
		/// Points every package in the container at the same bundle path before the downloads
		/// start.
		/// </summary>
		public void LoadBundle(BundledSystemContainer p_bsContainer, string p_bundlePath, Action p_success, Action p_partialSuccess, Action p_fail)
		{
			m_bundledSystemContainer = p_bsContainer;

			foreach(BundlePackageMetadata m in p_bsContainer.m_manifest.m_packages)
			{
				m.m_url = p_bundlePath;
			}
			StartCoroutine(LoadAllBundles(p_success, p_partialSuccess, p_fail, p_bsContainer));
		}

		public IEnumerator LoadBundle(BundleManifest bundleManifest,
									  string cdnUrl,
									  List<BundlePackageMetadata> failedPackaged,
									  Action success, 
									  Action partialSuccess,
									  Action fail)
		{
			// Stores the caller's list as the shared failed list, so DownloadFailed appends
			// straight into it.
			this.m_failedPackages = failedPackaged;
			m_loadedPackageCount = 0;
			m_expectedPackageCount = 1;
			m_successCallbacks[bundleManifest.name] = success;
			m_partialSuccessCallbacks[bundleManifest.name] = partialSuccess;
			m_failureCallbacks[bundleManifest.name] = fail;

			// The URL is joined with a slash. For example, cdnUrl "base" and url "a.bundle" give
			// "base/a.bundle".
			var packageMetadata = new BundlePackageMetadata()
			{
				m_crc = bundleManifest.crc,
				m_isRequired = bundleManifest.isRequired,
				m_packageName = bundleManifest.name,
				m_url = cdnUrl + "/" + bundleManifest.url,
				m_version = bundleManifest.version,
				m_packageType = bundleManifest.packageType,
				m_priority = bundleManifest.storagePriority,
				m_bundleType = bundleManifest.bundledContentType
			};

			yield return StartCoroutine(m_manager.DownloadBundle(packageMetadata, DownloadFinished, DownloadFailed));
		}//method

		public IEnumerator LoadAllBundles(BundleManifest[] bundleManifest,
										  string cdnUrl,
										  Action success,
										  Action partialSuccess,
										  Action fail)
		{
			// Each call starts a new, empty failed list.
			this.m_failedPackages = new List<BundlePackageMetadata>();
			m_loadedPackageCount = 0;
			m_expectedPackageCount = bundleManifest.Length;

			foreach (var manif in bundleManifest) 
			{
				var packageMetadata = new BundlePackageMetadata()
				{
					m_crc = manif.crc,
					m_isRequired = manif.isRequired,
					m_packageName = manif.name,
					m_url = cdnUrl + "/" + manif.url,
					m_version = manif.version,
					m_packageType = manif.packageType,
					m_priority = manif.storagePriority,
					m_bundleType = manif.bundledContentType
				};

				m_successCallbacks[packageMetadata.m_packageName] = success;
				m_partialSuccessCallbacks[packageMetadata.m_packageName] = partialSuccess;
				m_failureCallbacks[packageMetadata.m_packageName] = fail;

				// Yielding the manager's coroutine makes each download finish before the next one
				// starts.
				yield return StartCoroutine(m_manager.DownloadBundle(packageMetadata, DownloadFinished, DownloadFailed));
			}
		}

		private IEnumerator LoadAllBundles(Action success, Action partialSuccess, Action fail, BundledSystemContainer container)
		{		
			m_failedPackages = new List<BundlePackageMetadata>();
			m_loadedPackageCount = 0;
			m_expectedPackageCount = container.m_manifest.m_packages.Count;

			foreach(var m in container.m_manifest.m_packages)
			{
				//Listen for download
				m_successCallbacks[m.m_packageName] = success;
				m_partialSuccessCallbacks[m.m_packageName] = partialSuccess;
				m_failureCallbacks[m.m_packageName] = fail;
				
				yield return StartCoroutine(m_manager.DownloadBundle(m, DownloadFinished, DownloadFailed));
			}
		}

		/// <summary>
		/// Partial success runs once at least one package has failed and stored plus failed
		/// packages add up to the manifest's package count. For example, with 3 packages, 2 stored
		/// and 1 failed gives 2 + 1 == 3, so partial success runs. Otherwise the package's own
		/// success callback runs.
		/// </summary>
		private void DownloadFinished(BundlePackage package)
		{
			if(m_bundlePackageTable != null && package != null)
			{
				// package.name is the name of the GameObject that holds the component, and
				// GetBundlePackage looks packages up by that name.
				m_bundlePackageTable[package.name] = package;
				m_loadedPackageCount++;
			}
			if(failedPackages.Count > 0 && m_loadedPackageCount + failedPackages.Count == m_expectedPackageCount)
			{
				m_partialSuccessCallbacks[package.metadata.m_packageName]();
			}
			else if(m_successCallbacks != null && package != null && package.metadata != null)
			{
				m_successCallbacks[package.metadata.m_packageName]();
			}
		}

		/// <summary>
		/// The caller's failure callback runs only when both the package and the container's
		/// metadata are marked required. In every case the package goes into the failed list, so a
		/// later DownloadFinished can report partial success. When the failure callback does not
		/// run and this package is the last of the manifest, partial success runs here instead.
		/// </summary>
		private void DownloadFailed(BundlePackageMetadata meta)
		{
			if(m_loadedBundle != null)
			{
				m_loadedBundle.Unload(true);
			}
			
			bool isFailureReported = meta.m_isRequired && m_bundledSystemContainer.m_manifest.m_metadata.m_isRequired;
			if(isFailureReported)
			{
				{
					m_failureCallbacks[meta.m_packageName]();
				}
				
			}
			failedPackages.Add(meta);
			if(!isFailureReported && m_loadedPackageCount + failedPackages.Count == m_expectedPackageCount)
			{
				m_partialSuccessCallbacks[meta.m_packageName]();
			}
		}


		/// <summary>
		/// Frees the bundle and every object loaded from it when the loader is destroyed.
		/// </summary>
		void OnDestroy()
		{
			if(m_loadedBundle != null)
			{
				m_loadedBundle.Unload(true);
			}
		}





	}
}
