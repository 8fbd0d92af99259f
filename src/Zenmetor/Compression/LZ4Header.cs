namespace Zenmetor.Compression
{
	// The header of the maker's compressed files: "ZV", the uncompressed length (int32, little endian), then one LZ4 block.
	public static class LZ4Header
	{
		public const int SIZE = 6;

		public static bool StartsWithZV(byte[] data)
		{
			return data != null && data.Length >= SIZE && data[0] == (byte)'Z' && data[1] == (byte)'V';
		}

		public static int GetUncompressedLength(byte[] data)
		{
			return data[2] | (data[3] << 8) | (data[4] << 16) | (data[5] << 24);
		}
	}
}
