// Stand-in helper for a screenshot: writes RGBA pixels as a PNG file (zlib from System.IO.Compression, CRC-32 here).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace OpenTK.Platform.Android
{
	internal static class Png
	{
		static readonly uint[] _Crc = BuildCrc();

		static uint[] BuildCrc()
		{
			var table = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				table[n] = c;
			}
			return table;
		}

		/// <summary>Rows are given bottom first, as glReadPixels returns them.</summary>
		public static void Write(string path, byte[] rgba, int width, int height)
		{
			byte[] raw;
			using (var ms = new MemoryStream())
			{
				using (var z = new ZLibStream(ms, CompressionLevel.Fastest, true))
				{
					for (int y = height - 1; y >= 0; y--)
					{
						z.WriteByte(0);
						z.Write(rgba, y * width * 4, width * 4);
					}
				}
				raw = ms.ToArray();
			}
			using (var f = File.Create(path))
			{
				f.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
				var ihdr = new byte[13];
				BigEndian(ihdr, 0, (uint)width);
				BigEndian(ihdr, 4, (uint)height);
				ihdr[8] = 8; // bit depth
				ihdr[9] = 6; // RGBA
				Chunk(f, "IHDR", ihdr);
				Chunk(f, "IDAT", raw);
				Chunk(f, "IEND", new byte[0]);
			}
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			BigEndian(head, 0, (uint)data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFFu;
			for (int i = 4; i < 8; i++) crc = _Crc[(crc ^ head[i]) & 0xFF] ^ (crc >> 8);
			foreach (var b in data) crc = _Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
			var tail = new byte[4];
			BigEndian(tail, 0, crc ^ 0xFFFFFFFFu);
			s.Write(tail, 0, 4);
		}

		static void BigEndian(byte[] b, int at, uint v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}
	}
}
