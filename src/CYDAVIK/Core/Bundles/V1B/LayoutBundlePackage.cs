/*
 * Layout-content package type that adds nothing to BundlePackage.
 */
using CYDAVIK.Core.Bundles.V1B;

namespace CYDAVIK.Core.Bundles.V1B
{
	public class LayoutBundlePackage : BundlePackage 
	{
	}
}
