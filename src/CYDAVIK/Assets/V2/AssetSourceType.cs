/*
 * Where BundleStorage takes an asset from. REGULAR means "use the configured default source"
 * (AssetPathConfig). The streaming-assets kinds belong to the streaming-assets storage.
 */
namespace CYDAVIK.Assets.V2
{
	public enum AssetSourceType
	{
		REGULAR,
		PREFAB_FOR_BUNDLE_ONLY,
		RESOURCES_ALWAYS_IN_BUILD,
		BUNDLE_FROM_LOCAL_REPOSITORY,
		BUNDLE_FROM_MY_SANDBOX,
		BUNDLE_FROM_CDN,
		LOAD_FROM_WEB,
		LOAD_FROM_API
	}

	public enum StreamingAssetsSource
	{
		REGULAR
	}

	public enum StreamingAssetsSourceType
	{
		SA_IN_BUILD,
		SA_REMOTE,
		SA_IN_PD
	}
}
