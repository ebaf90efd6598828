/*
 * The three download stages the updater view shows, in order (the view divides by 3).
 */
namespace CYDAVIK.DalneTia
{
    public enum DownloadedAssetType
    {
        PERSISTENT_CATALOG,
        BUNDLES,
        PERSISTENT_CONTAINER
    }
}
