using System;
using System.IO;

namespace Zenmetor.Compression
{
	// Decodes a "ZV" file (see LZ4Header): an LZ4 block after the header.
	public static class LZ4Decoder
	{
		public static byte[] Decode(Stream stream)
		{
			MemoryStream buffer = new MemoryStream();
			stream.CopyTo(buffer);
			byte[] input = buffer.ToArray();
			if (!LZ4Header.StartsWithZV(input))
				throw new InvalidDataException("Not a ZV LZ4 file");
			byte[] output = new byte[LZ4Header.GetUncompressedLength(input)];
			int ip = LZ4Header.SIZE;
			int op = 0;
			while (ip < input.Length)
			{
				int token = input[ip++];
				int literals = token >> 4;
				if (literals == 15)
					literals += ReadLength(input, ref ip);
				Buffer.BlockCopy(input, ip, output, op, literals);
				ip += literals;
				op += literals;
				if (ip >= input.Length)
					break;
				int offset = input[ip] | (input[ip + 1] << 8);
				ip += 2;
				int match = (token & 15) + 4;
				if ((token & 15) == 15)
					match += ReadLength(input, ref ip);
				if (offset == 0 || offset > op)
					throw new InvalidDataException("Broken LZ4 block");
				for (int i = 0; i < match; i++, op++)
					output[op] = output[op - offset];
			}
			if (op != output.Length)
				throw new InvalidDataException("LZ4 block has the wrong length");
			return output;
		}

		private static int ReadLength(byte[] input, ref int ip)
		{
			int length = 0;
			int b;
			do
			{
				b = input[ip++];
				length += b;
			}
			while (b == 255);
			return length;
		}
	}
}
