/*
 * Byte helpers for message parsing: a null-aware array comparison, and readers that decode
 * integers from a buffer in little-endian order whatever the machine's byte order. The float
 * readers defer to BitConverter and so follow the machine's order.
 */
using System;
using Rebex;
using Rebex.Mime;
using Rebex.Mime.Headers;

namespace Rebex.OutlookMessages
{
	internal static class MessageHelper
	{
		public static bool ArrayCompare(byte[] a, byte[] b)
		{
			// The same reference, including both arrays being null, counts as equal.
			if (a == b)
				return true;

			if (a == null || b == null)
				return false;

			if (a.Length != b.Length)
				return false;

			for (int i = 0; i < a.Length; i++)
			{
				if (a[i] != b[i])
					return false;
			}

			return true;
		}

		public static ushort ToUInt16(byte[] buffer, int offset)
		{
			return (ushort)(
				buffer[offset + 0] << 0 |
				buffer[offset + 1] << 8);
		}

		public static short ToInt16(byte[] buffer, int offset)
		{
			// The cast keeps the bits, so bytes FF FF give 65535 and then -1.
			return (short)ToUInt16(buffer, offset);
		}

		public static uint ToUInt32(byte[] buffer, int offset)
		{
			// Bytes 01 02 03 04 at the offset give 0x04030201.
			return (uint)(
				buffer[offset + 0] << 0 |
				buffer[offset + 1] << 8 |
				buffer[offset + 2] << 16 |
				buffer[offset + 3] << 24);
		}

		public static int ToInt32(byte[] buffer, int offset)
		{
			return (int)ToUInt32(buffer, offset);
		}

		public static ulong ToUInt64(byte[] buffer, int offset)
		{
			return ToUInt32(buffer, offset) | ((ulong)ToUInt32(buffer, offset + 4) << 32);
		}

		public static long ToInt64(byte[] buffer, int offset)
		{
			// The low half is zero-extended, and the signed high half supplies the sign.
			return ToUInt32(buffer, offset) | ((long)ToInt32(buffer, offset + 4) << 32);
		}

		public static float ToFloat32(byte[] buffer, int offset)
		{
			return BitConverter.ToSingle(buffer, offset);
		}

		public static double ToFloat64(byte[] buffer, int offset)
		{
			return BitConverter.ToDouble(buffer, offset);
		}
	}
}
