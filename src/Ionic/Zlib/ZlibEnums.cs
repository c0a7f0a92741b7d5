/*
 * Zlib option enums for compression mode, strategy and flush level, plus internal enums for
 * deflate block state, deflate speed flavor and stream wrapper format.
 */
namespace Ionic.Zlib
{
	internal enum BlockState
	{
		NeedMore,
		BlockDone,
		FinishStarted,
		FinishDone,
	}

	public enum CompressionMode
	{
		Compress,
		Decompress,
	}

	public enum CompressionStrategy
	{
		Default,
		Filtered,
		HuffmanOnly,
	}

	internal enum DeflateFlavor
	{
		Store,
		Fast,
		Slow,
	}

	public enum FlushType
	{
		None,
		Partial,
		Sync,
		Full,
		Finish,
	}

	internal enum ZlibStreamFlavor
	{
		ZLIB = 1950,
		DEFLATE = 1951,
		GZIP = 1952,
	}
}
