/*
 * Picks the ZLIB, DEFLATE or GZIP stream format; members carry explicit values, not positions.
 */
namespace BestHTTP.Decompression.Zlib
{
    internal enum ZlibStreamFlavor
    {
        // These constants are internal implementation only
        ZLIB = 1950,
        DEFLATE = 1951,
        GZIP = 1952
    }
}
