/*
 * Selects how much buffered zlib data each call flushes, up to finishing the stream.
 */
namespace BestHTTP.Decompression.Zlib
{
    public enum FlushType
    {
        None,
        Partial,
        Sync,
        Full,
        Finish
    }
}
