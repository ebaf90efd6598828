/*
 * Chooses whether a zlib stream compresses or decompresses its data.
 */
namespace BestHTTP.Decompression.Zlib
{
    public enum CompressionMode
    {
        Compress,
        Decompress
    }
}
