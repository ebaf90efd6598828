/*
 * How a downloaded bundle is kept: PERMANENT goes through the download cache (version and crc),
 * TEMP is fetched fresh each time.
 */
namespace CYDAVIK.Bundles.V2
{
    public enum PackageType
    {
        PERMANENT,
        TEMP
    }
}
