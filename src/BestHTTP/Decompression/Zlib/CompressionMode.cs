/*
 * Enumerates the two directions a zlib stream can work in: compressing or decompressing.
 */
namespace BestHTTP.Decompression.Zlib
{
    public enum CompressionMode
    {
        Compress = 0,
        Decompress = 1,
    }
}
