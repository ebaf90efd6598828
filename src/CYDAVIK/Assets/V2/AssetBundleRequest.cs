/*
 * Describes one request to load an asset from a bundle. The constructor records the bundle and
 * asset names, the recommended source and the sender, and callers fill in the other settable
 * properties themselves. When no asset name is given, the last slash-separated segment of the
 * bundle name is used instead, through a static helper that AssetBundleVariantSelector also calls.
 */
using CYDAVIK.Bundles.V2;
using System;
using System.Linq;
using UnityEngine;

using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Bundles;
using CYDAVIK.WebServices.V1;


namespace CYDAVIK.Assets.V2
{
  using CYDAVIK.Bundles.V2;
    public class AssetBundleRequest
    {
        public AssetBundleRequest(string bundleName, string assetName, AssetSourceType recomendedAssetBundleSource, object sender)
        {
          this.bundleName = bundleName;
          this.assetName = assetName;
          if (assetName == null)
            this.assetName = ExtractDefaultAssetName (bundleName);

          this.recomendedAssetBundleSource = recomendedAssetBundleSource;
          this.sender = sender;
        }

        public BundleDescription bundleDescriptionWhenBuild { get; set; }

        public string variant              { get; set; }

        public string fullPath             { get; set; }

        public string bundleName           { get; set; }

        public string assetName            { get; set; }

        public string perfectMatch         { get; set; }

        public AssetSourceType recomendedAssetBundleSource        { get; set; }

        public AssetSourceType targetAssetBundleSource            { get; set; }

        public object sender               { get; set; }

        public bool inBackground           { get; set; }

        public bool loadBundleOnlyDoNotInstantiate { get; set; }

        public int bundleVersionCode { get; set; }

        /// <summary>
        /// Example: "ui/pages/Shop" splits into three parts and returns "Shop", while a name
        /// without a slash is returned unchanged; a null bundleName throws on Contains.
        /// </summary>
        public static string ExtractDefaultAssetName(string bundleName)
        {
            if (!bundleName.Contains("/"))
                return bundleName;

            var stringsArray = bundleName.Split ('/');

            return stringsArray [stringsArray.Length - 1];
        }
    }
}
