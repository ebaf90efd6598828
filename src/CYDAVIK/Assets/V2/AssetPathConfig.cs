using CYDAVIK.Error.V1;
using UnityEngine;

namespace CYDAVIK.Assets.V2
{
	public class AssetPathConfig
	{
		private static AssetPathConfig m_instance;
		public const string PREFABS_FOR_BUILD_ONLY_PATH = "!PrefabsForBuildOnly/";
		public AssetSourceType defaultAssetBundleSourceEditor = AssetSourceType.PREFAB_FOR_BUNDLE_ONLY;
		public AssetSourceType defaultAssetBundleSource = AssetSourceType.PREFAB_FOR_BUNDLE_ONLY;
		public string repositoryName = "unity_ela";
		public string sandboxName = "http://unity-assets.example/";
		public string sandboxBranch = "PURE-971-bundle_system_cleanup";
		public string cdnName = "http://unity-assets.example/";
		public string cdnBranch = "PURE-971-bundle_system_cleanup";
		public string assetBundlesFileName = "AssetBundles.json";
		public string yourGoogleDocAppLinkForErrorWithRes = "https://script.google.com/macros/s/SCRIPT_ID/exec";

		public string plafformFolderName
		{
			get { 
				
				return "Android";
			} 
		}

		public string BranchInfoToString()
		{
			
			return "AssetPathConfig.BranchInfo: \n" +
				" defaultAssetBundleSourceEditor = " + defaultAssetBundleSourceEditor + "\n" +
				" defaultAssetBundleSource = " + defaultAssetBundleSource + "\n" +
				" sandboxName = " + sandboxName + "\n" +
				" sandboxBranch = " + sandboxBranch + "\n" +
				" cdnName = " + cdnName + "\n" +
				" cdnBranch = " + cdnBranch + "\n" +
				" plafformFolderName = " + plafformFolderName + "\n" +
				" isEditor = " + Application.isEditor;
		}

		private AssetPathConfig()
		{
			if (!Application.isEditor)
			{
				if (defaultAssetBundleSource == AssetSourceType.BUNDLE_FROM_LOCAL_REPOSITORY)
				{
					ErrorHandler.TrackError(ErrorCategory.ERROR, "IncorrectBuildSetting", "BUNDLE_FROM_LOCAL_REPOSITORY", "You try launch mobile app with setting BUNDLE_FROM_LOCAL_REPOSITORY - it is incorrect because no repository in mobile platform - this option avalable ionly in editor mode ");
				}
			}
		}

		public static AssetPathConfig instance
		{
			get
			{
				if (m_instance == null)
				{
					m_instance = new AssetPathConfig();
				}

				return m_instance;
			}
		}

		public void SetCurrentDefaultSource(AssetSourceType newSource)
		{
			if (Application.isEditor)
			{
				defaultAssetBundleSourceEditor = newSource;
			}
			else
			{
				defaultAssetBundleSource = newSource;
			}
		}

		public AssetSourceType DetectTargetAssetsSource(AssetSourceType recomendedSource)
		{
			if (recomendedSource == AssetSourceType.REGULAR)
			{
				return GetCurrentDefaultSource();
			}

			else
			{
				if (Application.isEditor)
				{
					return recomendedSource;
				}
				else if (recomendedSource == AssetSourceType.BUNDLE_FROM_LOCAL_REPOSITORY)
				{
					Debug.LogError("AssetBundleSource BUNDLE_FROM_LOCAL_REPOSITORY support only for drvices  will we replaced to cdn");
					return AssetSourceType.BUNDLE_FROM_CDN;
				}
				else
				{
					return recomendedSource;
				}
			}
		}

		public bool IsUnityEditor()
		{
			#if UNITY_EDITOR
			return true;
			#else
			return false;
			#endif
		}

		public string GetFullAssetBundlePath(string resName, AssetSourceType targetAssetBundleSource = AssetSourceType.REGULAR)
		{
			if (targetAssetBundleSource == AssetSourceType.REGULAR)
			{
				targetAssetBundleSource = GetCurrentDefaultSource();
			}
			if (targetAssetBundleSource == AssetSourceType.PREFAB_FOR_BUNDLE_ONLY)
			{
				return ("!PrefabsForBundlesOnly/" + resName);
			}
			else
			if (targetAssetBundleSource == AssetSourceType.BUNDLE_FROM_LOCAL_REPOSITORY)
			{
				return (Application.dataPath + "/../AssetBundles/" + "!PrefabsForBundlesOnly/" + resName);
			}
			else
			if (targetAssetBundleSource == AssetSourceType.BUNDLE_FROM_MY_SANDBOX)
			{
				return (sandboxName + sandboxBranch + "/AssetBundles/" + "!PrefabsForBundlesOnly/" + resName);
			}
			else
			if (targetAssetBundleSource == AssetSourceType.BUNDLE_FROM_CDN)
			{
				return (cdnName + cdnBranch + "/AssetBundles/" + "!PrefabsForBundlesOnly/" + resName);
			}
			else
			if (targetAssetBundleSource == AssetSourceType.RESOURCES_ALWAYS_IN_BUILD)
			{
				return (PREFABS_FOR_BUILD_ONLY_PATH + resName);
			}
			else
			{
				Debug.LogError("No BundleInfoStorage for this type of assetSource = " + targetAssetBundleSource + " recomendedSource = " + targetAssetBundleSource);
				return null;
			}
		}

		public AssetSourceType GetCurrentDefaultSource()
		{
			if (Application.isEditor)
			{
				return defaultAssetBundleSourceEditor;
			}
			else
			{
				return defaultAssetBundleSource;
			}
		}
	}
}
