/*
 * Kind of content a bundle package holds; BundleManager picks the BundlePackage subclass by it.
 */
namespace CYDAVIK.Core.Bundles.V1B
{
	public enum BundledContentType
	{
		AUDIO,
		LAYOUT,
		TEXTURE,
		VIDEO,
		MIXED
	}
}
