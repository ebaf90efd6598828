/*
 * How a bundle package is kept: PERMANENT goes through the download cache (version and crc),
 * TEMPORARY is fetched fresh each time.
 */
namespace CYDAVIK.Core.Bundles.V1B
{
	public enum PackageType
	{
		PERMANENT,
		TEMPORARY
	}
}
