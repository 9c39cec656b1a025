/*
 * Wraps BinaryWriter and BinaryReader calls for a signature check and for strings and
 * variable-length integers, passing most of the work to BinaryWriteHelper and BinaryReadHelper.
 */
using System;
using System.IO;

internal static class BinaryStreamHelper {

	public static void WriteSignature(BinaryWriter writer, string signature) {
		writer.Write(signature);
	}

	public static void RequireSignature(BinaryReader reader, string signature) {
		// Reads a length with MSReadVInt32 and rejects it before reading any characters, so a
		// mismatched peer fails fast instead of reading an arbitrary number of chars; the
		// characters that are read are then compared exactly, case-sensitive.
		int signatureLength = BinaryReadHelper.MSReadVInt32(reader);
		if (signatureLength != signature.Length) {
			throw new Exception("Invalid signature length. Client/Server incompatibility.");
		}
		string actualSignature = new string(reader.ReadChars(signatureLength));
		if (actualSignature != signature) {
			throw new Exception("Invalid signature. Client/Server incompatibility.");
		}
	}

	public static void WriteString(BinaryWriter writer, string str) {
		BinaryWriteHelper.MSWriteString(writer, str);
	}

	public static string ReadString(BinaryReader reader) {
		return BinaryReadHelper.MSReadString(reader);
	}

	public static void WriteVInt32(BinaryWriter writer, int value) {
		BinaryWriteHelper.MSWriteVInt32(writer, value);
	}

	public static void WriteVInt64(BinaryWriter writer, long value) {
		BinaryWriteHelper.MSWriteVInt64(writer, value);
	}

	public static int ReadVInt32(BinaryReader reader) {
		return BinaryReadHelper.MSReadVInt32(reader);
	}

	public static long ReadVInt64(BinaryReader reader) {
		return BinaryReadHelper.MSReadVInt64(reader);
	}

}
