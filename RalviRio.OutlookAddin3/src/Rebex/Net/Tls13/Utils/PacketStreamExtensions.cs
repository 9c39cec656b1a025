/*
 * Writes TLS wire fields to a PacketStream: a 24-bit integer in big-endian byte order and a byte
 * view that may be split into fragments.
 */
using System;
using Rebex.IO;
using Rebex.Net.Misc;
using Rebex.Utils;

namespace Rebex.Net.Tls13.Utils
{
	static class PacketStreamExtensions
	{
		public static void WriteUint24(this PacketStream packetStream, UInt24 value)
		{
			if (packetStream == null) throw new ArgumentNullException("packetStream");
			packetStream.Write(value.Byte2);
			packetStream.Write(value.Byte1);
			packetStream.Write(value.Byte0);
		}

		public static void WriteArrayView(this PacketStream packetStream, ArrayView<byte> arrayView)
		{
			if (packetStream == null) throw new ArgumentNullException("packetStream");
			if (arrayView.IsEmpty)
				return;
			if (arrayView.IsContiguous)
			{
				packetStream.WriteData(arrayView.Array, arrayView.Offset, arrayView.Count);
				return;
			}
			// A non-contiguous view is written by recursing into its sub-views in order, so nested
			// fragments end up contiguous on the stream.
			ArrayView<byte>[] subViews = arrayView.SubViews;
			foreach (var subView in subViews)
			{
				WriteArrayView(packetStream, subView);
			}
		}
	}
}
