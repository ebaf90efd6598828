/*
 * Where the obsolete DynamicAssetLoader takes an asset from, and whether an instantiated asset
 * survives scene loads.
 */
namespace CYDAVIK.DalneTia.AssetLoader
{
    public enum AssetSource
    {
        RESOURCES_ALWAYS_IN_BUILD,
        PREFAB_FOR_BUNDLE_ONLY,
        LOAD_FROM_WEB,
        BUNDLE_FROM_CDN,
        BUNDLE_FROM_PUBLIC_HTML,
        BUNDLE_FROM_LOCAL_REPOSITORY,
        BUNDLE_FROM_MY_SANDBOX
    }

    public enum AssetLifeCycleType
    {
        REGULAR,
        PERSISTENT
    }
}
