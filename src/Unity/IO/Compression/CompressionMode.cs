/*
 * Whether a stream compresses data or decompresses it.
 */
namespace Unity.IO.Compression
{
	public enum CompressionMode
	{
		Decompress,
		Compress
	}
}
