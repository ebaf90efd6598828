/*
 * Loads a prefab and hands it to a callback, by one of two paths chosen by the constructor. The
 * name-only constructor loads it synchronously from Resources. The bundle constructor asks the web
 * service for the bundle's path, downloads the bundle from the CDN root, and then takes the asset
 * from a named package. Failures end by passing null to the callback.
 */
using UnityEngine;
using CYDAVIK.Core.Bundles.V1B;
using CYDAVIK.WebServices.V1;

using System;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace CYDAVIK.Core.V1.TicketMachine
{
	public class ResourceLoader : UnityEngine.Object
	{
		public delegate void OnLoadingFinish(UnityEngine.Object resource);

		private const string BUNDLE_PATH_ENDPOINT = "unity_get_bundles";

		private string m_bundleVariant = "NoVariant";
		private string m_prefabName;

		private string m_bundleKey;
		private string m_bundlePackageName;

		private bool useBundle;

		private OnLoadingFinish m_onFinishCallback;

		public ResourceLoader (string p_prefabName)
		{
			m_prefabName = p_prefabName;
			useBundle = false;
		}

		public ResourceLoader (string p_prefabName, string p_bundleKey, string p_bundlePackageName, string p_bundleVariant = "NoVariant")
		{
			m_prefabName = p_prefabName;

			m_bundleKey = p_bundleKey;
			m_bundleVariant = p_bundleVariant;
			m_bundlePackageName = p_bundlePackageName;
			useBundle = true;
		}

		public void LoadResource (OnLoadingFinish onFinishCallback)
		{
			// Stored because the bundle path finishes asynchronously and its handlers read this
			// field. Calling again before that overwrites it.
			m_onFinishCallback = onFinishCallback;

			if (useBundle) 
			{
				GetBundlePath ();
			}else
			{
				UnityEngine.Object resource = Resources.Load (m_prefabName);
				// The callback runs before LoadResource returns. It receives null if Resources
				// finds nothing under the name.
				onFinishCallback (resource);
			}
		}

		private void GetBundlePath()
		{
			List<BundleArguments> bundleArgs = new List<BundleArguments> ();
			BundleArguments args = new BundleArguments(m_bundleKey, m_bundleVariant);

			bundleArgs.Add (args);

			// Wrapping the list in an object array makes the serialized arguments a JSON array
			// holding one array with one key and variant entry.
			object[] parameters = new object[] {bundleArgs};
			string arguments = JsonConvert.SerializeObject (parameters);

			var payload = new System.Collections.Generic.Dictionary<string, string>();
			payload["arguments"] = arguments;
			WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<MultiBundlePathPayload>>(
				BUNDLE_PATH_ENDPOINT, 
				payload, 
				new Action<CYDAVIKWebServicesResponse<MultiBundlePathPayload>>(OnBundlePathRequestComplete));
		}

		private void OnBundlePathRequestComplete(CYDAVIKWebServicesResponse<MultiBundlePathPayload> jsonPayload)
		{
			if (jsonPayload == null)
			{
				Debug.Log("OnBundlePathRequestComplete ==> DeserializeObject failed");
				m_onFinishCallback (null);
			} 
			else
			{

				string domain = WebServicesWrapper.instance.GetDomainWithKey("cdn_content_root_url");
				string clientUrl = domain + "/" + jsonPayload.m_payload.m_bundlePaths[m_bundleKey];

				BundledSystemContainer bundle = jsonPayload.m_payload.m_bundleInfo[m_bundleKey];
				BundleLoadTool.instance.LoadBundle(bundle, clientUrl, OnBundleLoadComplete, () =>
					{
						// This partial-success handler only logs and does not invoke the stored
						// callback.
						Debug.Log("Partial success");
					}, () => 
					{
						Debug.Log("Load TM bundle fail!");
						m_onFinishCallback (null);
					});
			}
		}

		private void OnBundleLoadComplete()
		{
			UnityEngine.Object resource = null;
			// Looked up by package name, not bundle key, so the two names must match what the
			// bundle registers.
			BundlePackage assetPackage = BundleLoadTool.instance.GetBundlePackage<BundlePackage>(m_bundlePackageName);
			if (assetPackage != null) 
			{
				resource = assetPackage.GetAsset(m_prefabName);	
			} 
			else
			{
				Debug.LogError ("Assets bundle is not loaded correctly.");
			}

			// Reached on both branches, so the caller gets null when the package is missing.
			m_onFinishCallback (resource);
		}
	}
}
