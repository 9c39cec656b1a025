using System;
using System.IO;
using System.Text;
using RalviRio.Core;

/// <summary>
/// Writes the values of the binary RPC records; BinaryReadHelper reads them back in the same layout.
/// Nullable values and strings carry their length plus one, so 0 stands for null.
/// </summary>
internal static class BinaryWriteHelper {

	public static void MSWriteVInt32(this BinaryWriter writer, int value) {
		// The same 7-bit layout as the length prefix of BinaryWriter.Write(string).
		MSWriteVInt64(writer, (uint)value);
	}

	public static void MSWriteVInt64(this BinaryWriter writer, long value) {
		ulong rest = (ulong)value;
		while (rest >= 0x80) {
			writer.Write((byte)(rest | 0x80));
			rest >>= 7;
		}
		writer.Write((byte)rest);
	}

	public static void MSWriteString(this BinaryWriter writer, string value) {
		MSWriteBytes(writer, value == null ? null : Encoding.UTF8.GetBytes(value));
	}

	public static void MSWriteSafeShortString(this BinaryWriter writer, string value) {
		if (value != null && value.Length > BinaryReadHelper.ShortStringMaxLength) {
			throw new ArgumentOutOfRangeException("value", "The string is too long to be written as a short string.");
		}
		MSWriteString(writer, value);
	}

	public static void MSWriteBytes(this BinaryWriter writer, byte[] value) {
		if (value == null) {
			MSWriteVInt32(writer, 0);
			return;
		}
		MSWriteVInt32(writer, value.Length + 1);
		writer.Write(value);
	}

	public static void MSWriteBinaryString(this BinaryWriter writer, MSBinaryString value) {
		byte[] bytes = value.ToArray();
		MSWriteVInt32(writer, bytes.Length);
		writer.Write(bytes);
	}

	public static void MSWriteNullableBinaryString(this BinaryWriter writer, MSBinaryString? value) {
		writer.Write(value.HasValue);
		if (value.HasValue) {
			MSWriteBinaryString(writer, value.Value);
		}
	}

	public static void MSWriteDateTimeUtc(this BinaryWriter writer, DateTime value) {
		// Local times are turned into UTC; unspecified times are taken as UTC already.
		if (value.Kind == DateTimeKind.Local) {
			value = value.ToUniversalTime();
		}
		writer.Write(value.Ticks);
	}

	public static void MSWriteNullableInt32(this BinaryWriter writer, int? value) {
		writer.Write(value.HasValue);
		if (value.HasValue) {
			writer.Write(value.Value);
		}
	}

	public static void MSWriteNullableBoolean(this BinaryWriter writer, bool? value) {
		writer.Write((byte)(value == null ? 0 : value.Value ? 2 : 1));
	}

	public static void MSWriteStringArray(this BinaryWriter writer, string[] value) {
		if (value == null) {
			MSWriteVInt32(writer, 0);
			return;
		}
		MSWriteVInt32(writer, value.Length + 1);
		foreach (string item in value) {
			MSWriteString(writer, item);
		}
	}

}
