/*
 * Texture-content package type that adds nothing to BundlePackage.
 */
using CYDAVIK.Utility;

namespace CYDAVIK.Core.Bundles.V1B
{
	public class TextureBundlePackage : BundlePackage 
	{
	}
}
