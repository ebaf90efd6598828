/*
 * Mixed-content package type that adds nothing to BundlePackage.
 */
namespace CYDAVIK.Core.Bundles.V1B
{
	public class MixedBundlePackage : BundlePackage 
	{
	}
}
