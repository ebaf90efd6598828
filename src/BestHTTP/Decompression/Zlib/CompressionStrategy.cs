/*
 * Selects the deflate strategy: default, filtered or Huffman-only coding.
 */
namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// Describes how to compress the data.
    /// </summary>
    public enum CompressionStrategy
    {
        Default,
        Filtered,
        HuffmanOnly
    }
}
