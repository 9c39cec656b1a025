using System;
using System.IO;
using System.Text;
using RalviRio.Core;

/// <summary>
/// Reads the values written by BinaryWriteHelper. Lengths are checked before anything is
/// allocated, so a broken or hostile stream ends in an exception, not in a huge allocation.
/// </summary>
internal static class BinaryReadHelper {

	/// <summary>
	/// Longest string, in characters, that MSWriteSafeShortString writes and MSReadSafeShortString reads.
	/// </summary>
	public const int ShortStringMaxLength = 0x8000;

	public static int MSReadVInt32(this BinaryReader reader) {
		long value = MSReadVInt64(reader);
		if (value < 0 || value > uint.MaxValue) {
			throw new InvalidDataException("Invalid 7-bit encoded Int32.");
		}
		return (int)(uint)value;
	}

	public static long MSReadVInt64(this BinaryReader reader) {
		ulong value = 0;
		for (int shift = 0; shift < 70; shift += 7) {
			byte b = reader.ReadByte();
			value |= (ulong)(b & 0x7F) << shift;
			if ((b & 0x80) == 0) {
				return (long)value;
			}
		}
		throw new InvalidDataException("Invalid 7-bit encoded Int64.");
	}

	public static string MSReadString(this BinaryReader reader) {
		byte[] bytes = ReadNullableBytes(reader, int.MaxValue);
		return bytes == null ? null : Encoding.UTF8.GetString(bytes);
	}

	public static string MSReadSafeShortString(this BinaryReader reader) {
		// UTF-8 takes at most three bytes for each UTF-16 character.
		byte[] bytes = ReadNullableBytes(reader, ShortStringMaxLength * 3);
		return bytes == null ? null : Encoding.UTF8.GetString(bytes);
	}

	public static byte[] MSReadBytes(this BinaryReader reader) {
		return ReadNullableBytes(reader, int.MaxValue);
	}

	public static MSBinaryString MSReadBinaryString(this BinaryReader reader, int maxLength) {
		int length = MSReadVInt32(reader);
		if (length < 0 || length > maxLength) {
			throw new InvalidDataException("Binary string too long.");
		}
		return new MSBinaryString(ReadExactly(reader, length));
	}

	public static MSBinaryString? MSReadNullableBinaryString(this BinaryReader reader, int maxLength) {
		if (!reader.ReadBoolean()) {
			return null;
		}
		return MSReadBinaryString(reader, maxLength);
	}

	public static DateTime MSReadDateTimeUtc(this BinaryReader reader) {
		return new DateTime(reader.ReadInt64(), DateTimeKind.Utc);
	}

	public static int? MSReadNullableInt32(this BinaryReader reader) {
		if (!reader.ReadBoolean()) {
			return null;
		}
		return reader.ReadInt32();
	}

	public static bool? MSReadNullableBoolean(this BinaryReader reader) {
		switch (reader.ReadByte()) {
			case 0:
				return null;
			case 1:
				return false;
			case 2:
				return true;
			default:
				throw new InvalidDataException("Invalid nullable boolean.");
		}
	}

	public static string[] MSReadStringArray(this BinaryReader reader) {
		int count = MSReadVInt32(reader);
		if (count == 0) {
			return null;
		}
		var result = new string[count - 1];
		for (int i = 0; i < result.Length; i++) {
			result[i] = MSReadString(reader);
		}
		return result;
	}

	private static byte[] ReadNullableBytes(BinaryReader reader, int maxLength) {
		int lengthPlusOne = MSReadVInt32(reader);
		if (lengthPlusOne == 0) {
			return null;
		}
		int length = lengthPlusOne - 1;
		if (length < 0 || length > maxLength) {
			throw new InvalidDataException("Value too long.");
		}
		return ReadExactly(reader, length);
	}

	private static byte[] ReadExactly(BinaryReader reader, int length) {
		// Reads in pieces, so a false length fails at the end of the stream before a large
		// array is allocated.
		var stream = new MemoryStream(Math.Min(length, 0x10000));
		var chunk = new byte[0x10000];
		while (stream.Length < length) {
			int read = reader.Read(chunk, 0, (int)Math.Min(chunk.Length, length - stream.Length));
			if (read <= 0) {
				throw new EndOfStreamException();
			}
			stream.Write(chunk, 0, read);
		}
		return stream.ToArray();
	}

}
