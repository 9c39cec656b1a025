using System;
using System.IO;
using System.Security.Cryptography;

/// <summary>
/// The base64 transfer codec (RFC 2045): encoding writes lines of 76 characters ended by CR LF;
/// decoding skips line breaks and white space, and with strict any other character outside the
/// base64 alphabet is a FormatException, otherwise it is skipped.
/// </summary>
internal sealed class Base64Encoder : TransferEncoding2
{
	private const int LineLength = 76;

	public override void Encode(Stream fromStream, Stream toStream)
	{
		// 57 input bytes make one 76 character line.
		var input = new byte[57 * 64];
		var crlf = new byte[] { 13, 10 };
		int n;
		while ((n = ReadFull(fromStream, input)) > 0)
		{
			string text = Convert.ToBase64String(input, 0, n);
			for (int i = 0; i < text.Length; i += LineLength)
			{
				int length = Math.Min(LineLength, text.Length - i);
				for (int j = 0; j < length; j++)
					toStream.WriteByte((byte)text[i + j]);
				toStream.Write(crlf, 0, 2);
			}
		}
	}

	public override void Decode(Stream fromStream, Stream toStream, bool strict)
	{
		var quad = new char[4];
		int count = 0;
		int b;
		bool padded = false;
		while ((b = fromStream.ReadByte()) != -1)
		{
			char c = (char)b;
			bool alphabet = (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '+' || c == '/' || c == '=';
			if (!alphabet)
			{
				if (strict && !char.IsWhiteSpace(c))
					throw new FormatException("Invalid character in base64 data.");
				continue;
			}
			if (padded && c != '=')
			{
				// Data after the padding starts a new group, as when parts were joined.
				padded = false;
			}
			quad[count++] = c;
			if (count == 4)
			{
				byte[] bytes = Convert.FromBase64CharArray(quad, 0, 4);
				toStream.Write(bytes, 0, bytes.Length);
				padded = quad[3] == '=';
				count = 0;
			}
		}
		if (count != 0 && strict)
			throw new FormatException("Base64 data ends inside a group.");
		if (count >= 2)
		{
			// A group cut short by a missing padding still yields its whole bytes.
			for (int i = count; i < 4; i++)
				quad[i] = '=';
			byte[] bytes = Convert.FromBase64CharArray(quad, 0, 4);
			toStream.Write(bytes, 0, bytes.Length);
		}
	}

	private static int ReadFull(Stream stream, byte[] buffer)
	{
		int total = 0;
		int n;
		while (total < buffer.Length && (n = stream.Read(buffer, total, buffer.Length - total)) > 0)
			total += n;
		return total;
	}
}
