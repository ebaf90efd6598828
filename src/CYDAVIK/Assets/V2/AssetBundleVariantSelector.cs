/*
 * Resolves a bundle name into a full path, using a lazily created singleton built on
 * VariantSelector. It asks AssetPathConfig for the target source from the recommended one, gathers
 * perfect-match and default name lists for that source, and asks the base helpers for the list
 * that exists. That list is turned into a path prefix, and the bundle name is appended after a
 * slash. Failures return null: a missing match is logged, and an exception is reported through
 * ErrorHandler.
 */
using CYDAVIK.Bundles.V2;
using CYDAVIK.Error.V1;
using System;
using UnityEngine;

using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Bundles;
using CYDAVIK.WebServices.V1;


namespace CYDAVIK.Assets.V2
{
    public class AssetBundleVariantSelector : VariantSelector
    {
        static AssetBundleVariantSelector m_instance;
        AssetBundleVariantSelector() { }
        /// <summary>
        /// The single instance is created on the first read, and the private constructor keeps
        /// other code from making more.
        /// </summary>
        public static AssetBundleVariantSelector instance
        {
            get
            {
                if (m_instance == null) m_instance = new AssetBundleVariantSelector();
                return m_instance;
            }
        }

        public string SelectBundleName(string bundleName, string assetName = null, AssetSourceType recomendedSource = AssetSourceType.REGULAR)
        {
            try
            {
                // A missing asset name defaults to the last path segment of the bundle name, the
                // same rule AssetBundleRequest uses.
                if (assetName == null)
                    assetName = AssetBundleRequest.ExtractDefaultAssetName (bundleName);

                var targetAssetBundleSource = AssetPathConfig.instance.DetectTargetAssetsSource(recomendedSource);

                var perfectMatchList = GetPerfectMatchNamesList(bundleName, targetAssetBundleSource);
                var defaultNamesList = GetDefaultMatchNamesList(targetAssetBundleSource);
                var existedMatchPath = GetExistedMatchNamesList(perfectMatchList, defaultNamesList, bundleName, assetName, targetAssetBundleSource);

                if (existedMatchPath == null)
                {
                    Debug.LogError("Can not find bundle for key = " + bundleName );
                    return null;
                }

                return ListToPath(existedMatchPath) + "/" + bundleName;
            }
            catch (Exception e)
            {
                string msg = GetType().Name + ": We have error when we select keyName =  " + bundleName + "@" + assetName;
                ErrorHandler.TrackError(ErrorCategory.ERROR, "OnSelectBundle", bundleName, msg, e);
            }
            // This line is reached only after the catch, so an exception yields null, just as a
            // missing match does.
            return null;
        }
    }
}
