using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;

/// <summary>
/// Copying and hashing of streams.
/// </summary>
internal static class StreamUtil
{
	private const int BufferSize = 0x10000;

	/// <summary>
	/// Copies from the current position of source to its end.
	/// </summary>
	public static void CopyToEnd(Stream source, Stream target)
	{
		var buffer = new byte[BufferSize];
		int n;
		while ((n = source.Read(buffer, 0, buffer.Length)) > 0)
			target.Write(buffer, 0, n);
	}

	/// <summary>
	/// Copies exactly count bytes; throws EndOfStreamException when source ends before.
	/// </summary>
	public static void Copy(Stream source, Stream target, long count)
	{
		var buffer = new byte[BufferSize];
		while (count > 0)
		{
			int n = source.Read(buffer, 0, (int)Math.Min(buffer.Length, count));
			if (n <= 0)
				throw new EndOfStreamException();
			target.Write(buffer, 0, n);
			count -= n;
		}
	}

	/// <summary>
	/// The SHA-1 of the whole stream as lowercase hex; the stream's position is kept.
	/// </summary>
	public static string ComputeHash(Stream stream)
	{
		long position = stream.Position;
		try
		{
			stream.Position = 0;
			using (SHA1 sha1 = SHA1.Create())
				return HexConverter.ToString(sha1.ComputeHash(stream));
		}
		finally
		{
			stream.Position = position;
		}
	}

	/// <summary>
	/// A new stream, at position 0, holding the image saved in the given format.
	/// </summary>
	public static Stream GetAsStream(Image image, ImageFormat format)
	{
		var stream = new MemoryStream();
		image.Save(stream, format);
		stream.Position = 0;
		return stream;
	}
}
