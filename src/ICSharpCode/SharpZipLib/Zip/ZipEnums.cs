/*
 * Zip compression method codes, which are not contiguous, and Off, On or Dynamic Zip64 modes.
 */
namespace ICSharpCode.SharpZipLib.Zip
{
	public enum CompressionMethod
	{
		Stored = 0,
		Deflated = 8,
		Deflate64 = 9,
		BZip2 = 12,
		WinZipAES = 99,
	}

	public enum UseZip64
	{
		Off,
		On,
		Dynamic,
	}
}
