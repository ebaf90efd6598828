/*
 * Platform a bundled system manifest was built for. Declared in this namespace so that the name is
 * not taken for the CYDAVIK.Platform namespace.
 */
namespace CYDAVIK.Core.Bundles.V1B
{
	public enum Platform
	{
		ANDROID,
		IOS
	}
}
