/*
 * Finds which variant folder holds a bundle or prefab by trying combinations of a preferred path
 * and a fallback path. Both are six-part lists: platform, language, country, image resolution,
 * event, and a last slot. In the preferred list the last slot is the A/B test variant; in the
 * fallback it is NoRotation. GetExistedMatchNamesList walks variant indexes whose bits decide,
 * slot by slot, whether to use the fallback part, then joins the parts with slashes. It checks
 * each result against a per-source bundle index that is loaded once and cached, or against
 * Resources for prefab-only sources. The first hit wins; null means nothing matched.
 */
using System.Collections.Generic;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using Object = UnityEngine.Object;
using CYDAVIK.WebServices.V1.Network;
using CYDAVIK.Core.V1.Audio;
using UnityEngine;

namespace CYDAVIK.Assets.V2
{
    public class VariantSelector
    {
        /// <summary>
        /// The search tries indexes 0 to 31, which covers every on/off pattern over five slots.
        /// </summary>
        const int MAX_VARIANT_COUNT = 32;
        /// <summary>
        /// One cached index per bundle source; each is null until GetOrLoadBundleInfoStorage first
        /// loads it.
        /// </summary>
        AssetInfoStorage bundleInfoStorageLocalBundles;
        AssetInfoStorage bundleInfoStorageCDN;
        AssetInfoStorage bundleInfoStorageSandbox;
        /// <summary>
        /// Cached fallback list; it is rebuilt when its first entry no longer matches the platform
        /// entry wanted for the requested source.
        /// </summary>
        protected List<string> defaultMatch;

        public List<string> GetPerfectMatchNamesList(string bundleName,AssetSourceType assetSource)
        {
            List<string> list = new List<string>();
            // Prefab-only assets use the fixed AnyPlatform folder; every other source uses the
            // configured platform folder name.
            if (assetSource == AssetSourceType.PREFAB_FOR_BUNDLE_ONLY)
            {
                list.Add("AnyPlatform");
            }
            else
            {
                list.Add(AssetPathConfig.instance.plafformFolderName);
            }

            list.Add(UserDataManager.instance.nativeUserLanguage);
            list.Add(UserDataManager.instance.country);

            list.Add(UserDataManager.instance.imageResolution);
            // The event slot comes from AssetEventSelector for this bundle name, so it is the only
            // slot that depends on the bundle.
            var assetStorageKey = AssetEventSelector.instance.DetectEvent(bundleName);
            list.Add(assetStorageKey);

            list.Add(UserDataManager.instance.abTestingVariant);

            return list;
        }

        public List<string> GetDefaultMatchNamesList(AssetSourceType assetSource)
        {
            // The cache is keyed only by its first entry: switching between prefab-only and other
            // sources rebuilds it, while repeated calls for the same kind return the same list
            // instance.
            if (defaultMatch != null && defaultMatch[0] == (assetSource == AssetSourceType.PREFAB_FOR_BUNDLE_ONLY ? "AnyPlatform" : AssetPathConfig.instance.plafformFolderName))
            {
                return defaultMatch;
            }

            defaultMatch = new List<string>();

            if (assetSource == AssetSourceType.PREFAB_FOR_BUNDLE_ONLY)
            {
                defaultMatch.Add("AnyPlatform");
            }
            else
            {
                defaultMatch.Add(AssetPathConfig.instance.plafformFolderName);
            }

            defaultMatch.Add("international");
            defaultMatch.Add("AnyCountry");
            defaultMatch.Add("sdpi");
            defaultMatch.Add("NoEvent");


            defaultMatch.Add("NoRotation");

            return defaultMatch;
        }

        /// <summary>
        /// Tries indexes 0 to 31 in order and returns the first path whose file exists. Index 0 is
        /// the preferred list itself, and the low indexes replace only trailing slots, so fuller
        /// matches are preferred.
        /// </summary>
        public List<string> GetExistedMatchNamesList(List<string> perfectMatch, List<string> defaultMatch, string bundleName, string assetName, AssetSourceType targetAsserSource)
        {
            List<string> pathParts = new List<string>();
            for (int variantIndex = 0; variantIndex < MAX_VARIANT_COUNT; variantIndex++)
            {
                pathParts = CombinePathBinary(perfectMatch, defaultMatch, variantIndex, targetAsserSource);

                bool isExist = IsBundleFileExist(pathParts, bundleName, assetName, targetAsserSource);
                if (isExist)
                {
                    return pathParts;
                }
            }

            Debug.LogError("If we are here that bundle/refab do not exist for keyName =  " + bundleName);
            Debug.LogError("perfectMatch =  " + ListToPath(perfectMatch));
            Debug.LogError("defaultMatch =  " + ListToPath(defaultMatch));

            return null;
        }

        public List<string> CombinePathBinary(List<string> perfectMatch, List<string> defaultMatch, int variantIndex, AssetSourceType assetSource)
        {
            if (variantIndex == 0)
            {
                return perfectMatch;
            }

            if (variantIndex == MAX_VARIANT_COUNT)
            {
                return defaultMatch;
            }

            var combinedMatch = new List<string>();

            for (int i = 0; i < perfectMatch.Count; i++)
            {
                // Slot i reads bit 5 - i. Bit 5 is 0 for every index below 32, so slot 0
                // (platform) is always kept, and slots 1 to 5 read bits 4 to 0. Example: index 3
                // (binary 00011) sets bits 1 and 0, so slots 4 and 5 become NoEvent and NoRotation
                // while the others keep their preferred values; index 16 swaps only the language
                // slot for international.
                int bitValue = ((variantIndex >> (5 - i)) % 2);
                var defaultPathIsPicked = bitValue == 1;

                combinedMatch.Add(defaultPathIsPicked ? defaultMatch[i] : perfectMatch[i]);
            }
            return combinedMatch;
        }

        /// <summary>
        /// Takes the last countOfDefaultParts slots from the fallback list and the rest from the
        /// preferred list. Example: with six slots and a count of 2, slots 0 to 3 come from
        /// perfectMatch (6 - i &gt; 2) and slots 4 and 5 from defaultMatch.
        /// </summary>
        public List<string> ConbinePath(List<string> perfectMatch, List<string> defaultMatch, int countOfDefaultParts, AssetSourceType assetSource)
        {
            if (countOfDefaultParts == 0)
            {
                return perfectMatch;
            }

            if (countOfDefaultParts == defaultMatch.Count)
            {
                return defaultMatch;
            }

            var combinedMatch = new List<string>();

            for (int i = 0; i < perfectMatch.Count; i++)
            {
                var pickPerfectMatch = perfectMatch.Count - i > countOfDefaultParts;
                combinedMatch.Add(pickPerfectMatch ? perfectMatch[i] : defaultMatch[i]);
            }
            return combinedMatch;
        }

        /// <summary>
        /// Joins entries with '/'. An empty list gives an empty string and a single entry is
        /// returned as is, so no leading or trailing slash is added.
        /// </summary>
        public string ListToPath(List<string> list)
        {
            string separtor = "/";

            if (list.Count == 0)
            {
                return string.Empty;
            }

            string path = list[0];
            for (int i = 1; i < list.Count; i++)
            {
                path += separtor + list[i];
            }
            return path;
        }

        public AssetInfoStorage GetOrLoadBundleInfoStorage(AssetSourceType assetSource)
        {
            AssetInfoStorage existedStorage = GetBundleInfoStorage(assetSource);
            if(existedStorage != null)
            {
                return existedStorage;
            }
            // The index file lives under the platform folder; this resolves it to a full path for
            // this source.
            var fullPathWithName = AssetPathConfig.instance.GetFullAssetBundlePath(AssetPathConfig.instance.plafformFolderName + "/" + AssetPathConfig.instance.assetBundlesFileName, assetSource);
            string fileWithNames = null;

            // The local repository is read from the file system; every other source goes through
            // NetworkWrapper.
            if (assetSource == AssetSourceType.BUNDLE_FROM_LOCAL_REPOSITORY)
            {

                fileWithNames = FileSystem.instance.GetFileContent(fullPathWithName);
            }
            else
            {
                fileWithNames = NetworkWrapper.instance.GetFileContent(fullPathWithName);
            }
            Debug.Log("Full asset bundle path = " + fullPathWithName + "\nFile with bundle names = " + fileWithNames);

            var newStorage = new AssetInfoStorage(fileWithNames);
            // Only the three bundle sources are kept by SetBundleInfoStorage; for any other
            // source, the storage is rebuilt on every call.
            SetBundleInfoStorage(newStorage, assetSource);
            return newStorage;
        }

        public void SetBundleInfoStorage(AssetInfoStorage bundleInfoStorage, AssetSourceType assetSource)
        {
            if (assetSource == AssetSourceType.BUNDLE_FROM_LOCAL_REPOSITORY)
            {
                this.bundleInfoStorageLocalBundles = bundleInfoStorage;

            }
            if (assetSource == AssetSourceType.BUNDLE_FROM_MY_SANDBOX)
            {
                this.bundleInfoStorageSandbox = bundleInfoStorage;
            }

            if (assetSource == AssetSourceType.BUNDLE_FROM_CDN)
            {
                this.bundleInfoStorageCDN = bundleInfoStorage;
            }
        }

        public AssetInfoStorage GetBundleInfoStorage(AssetSourceType assetSource)
        {
            if (assetSource == AssetSourceType.BUNDLE_FROM_LOCAL_REPOSITORY)
            {
                return bundleInfoStorageLocalBundles;

            }
            if (assetSource == AssetSourceType.BUNDLE_FROM_MY_SANDBOX)
            {
                return bundleInfoStorageSandbox;
            }

            if (assetSource == AssetSourceType.BUNDLE_FROM_CDN)
            {
                return bundleInfoStorageCDN;
            }
            return null;
        }

        private bool IsBundleFileExist(List<string> pathParts, string keyName, string assetName, AssetSourceType targetAssetBundleSource)
        {
            // Example: for a prefab-only source, the fallback list with bundle Menu and asset Icon
            // gives AnyPlatform/international/AnyCountry/sdpi/NoEvent/NoRotation/Menu/Icon; other
            // sources stop after the bundle name.
            var pathAndName = ListToPath(pathParts) + "/" + keyName;
            if (targetAssetBundleSource == AssetSourceType.PREFAB_FOR_BUNDLE_ONLY)
            {
                pathAndName = pathAndName + "/" + assetName;
            }

            return IsFileExist(pathAndName, targetAssetBundleSource);
        }

        private bool IsFileExist(string fullPath, AssetSourceType targetAssetBundleSources)
        {
            bool returnValue = false;

            // Bundle sources are answered from their cached index and prefab-only sources by a
            // Resources load; any other source yields false.
            if (targetAssetBundleSources == AssetSourceType.BUNDLE_FROM_LOCAL_REPOSITORY ||
                targetAssetBundleSources == AssetSourceType.BUNDLE_FROM_CDN ||
                targetAssetBundleSources == AssetSourceType.BUNDLE_FROM_MY_SANDBOX)
            {
                var bundleInfoStorage = GetOrLoadBundleInfoStorage(targetAssetBundleSources);
                if(bundleInfoStorage == null)
                {
                    Debug.LogError("BundleInfoStorage is null for source assetSource = " + targetAssetBundleSources + " regenarate this json file in <YourAssetsSource>/AssetBundles/!PrefabsForBundlesOnly/Android/AssetBundles.json");
                    returnValue = false;
                }
                else
                {
                    returnValue = bundleInfoStorage.IsFileExist(fullPath);
                }
                
            }
            else if (targetAssetBundleSources == AssetSourceType.PREFAB_FOR_BUNDLE_ONLY)
            {
                // The load itself is the existence test: a non-null result means the prefab is
                // present.
                Object prefabFromBundle = Resources.Load(AssetPathConfig.instance.GetFullAssetBundlePath(fullPath, targetAssetBundleSources));
                if (prefabFromBundle != null)
                {
                    returnValue = true;
                }
            }

            return returnValue;
        }
    }

}
