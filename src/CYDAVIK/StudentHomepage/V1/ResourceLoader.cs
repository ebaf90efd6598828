/*
 * Loads a Unity object by resource name, either through Resources.Load or from the student
 * homepage asset bundle package. In bundle mode the path is cut down to its last segment before
 * lookup. Missing packages or assets are logged, and null is returned.
 */
using CYDAVIK.Core.Bundles.V1B;
using UnityEngine;

namespace CYDAVIK.StudentHomepage.V1
{
    public class ResourceLoader
    {
        public enum LoadingMode
        {
            RESOURCES,
            ASSET_BUNDLE
        }

        public static LoadingMode loadingMode { get; set; }

        private const string STUDENT_HOMEPAGE_BUNDLE_ASSETS_PACKAGE_NAME = "StudentHomepage.unity3d";

        static ResourceLoader()
        {
            ResourceLoader.loadingMode = LoadingMode.RESOURCES;
        }

        public static Object Load(string resourceName)
        {
            // The mode is set here on every call, so the value chosen in the switch is the one
            // written on this line.
            ResourceLoader.loadingMode = LoadingMode.RESOURCES;

            switch (ResourceLoader.loadingMode)
            {
                case LoadingMode.RESOURCES:
                    return Resources.Load(resourceName);
                case LoadingMode.ASSET_BUNDLE:
                    // Keeps only the text after the last slash, e.g. "Backgrounds/sky" becomes
                    // "sky". A name without a slash is used unchanged.
                    var finishSymbolIndex = resourceName.LastIndexOf("/");

                    if (finishSymbolIndex != -1)
                    {
                        resourceName = resourceName.Substring(finishSymbolIndex + 1);
                    }

                    var backgroundsPackage = BundleLoadTool.instance.GetBundlePackage<BundlePackage>(STUDENT_HOMEPAGE_BUNDLE_ASSETS_PACKAGE_NAME);

                    if (backgroundsPackage != null)
                    {
                        var asset = backgroundsPackage.GetAsset(resourceName);

                        // A missing asset is only logged here. Null is still returned from inside
                        // this branch, so the error log below is not reached.
                        if (asset == null)
                        {
                            Debug.Log("!!!!!!!!!!!!!!! " + resourceName + " is not found in bundle!");
                        }

                        return asset;
                    }

                    // Reached when the bundle package is not found. Control falls through to the
                    // error log and returns null.
                    break;
                default:
                    break;
            }

            Debug.LogError("Assets bundle is not loaded correctly. Name = " + resourceName);
            return null;
        }
    }
}
