using System;

namespace Rebex.Net
{
    using System.Text;

    /// <summary>
	/// TransportUnimplemented packet.
	/// </summary>
	/// <remarks>
	///    RFC 4253
	///    Byte      SSH_MSG_UNIMPLEMENTED
	///    uint32    packet sequence number of rejected message
	/// </remarks>
	internal class TransportUnimplemented : Packet
	{
		/// <summary>
		/// Held as a signed int while the wire field is uint32, so 0xFFFFFFFF reads as -1. The four
		/// bytes are unchanged either way.
		/// </summary>
		private int _sequenceNumber;

		/// <summary>
		/// Writes the packet to the specified stream.
		/// </summary>
		/// <param name="output">Stream to write to.</param>
		public override void Write(EnhancedMemoryStream output)
		{
			Write(output, Constants.SshMsgUnimplemented);  // byte      SSH_MSG_UNIMPLEMENTED
			Write(output, _sequenceNumber);                // uint32    packet sequence number of rejected message
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TransportUnimplemented"/> class.
		/// </summary>
		/// <param name="sequenceNumber">Sequence number of rejected message.</param>
		public TransportUnimplemented(int sequenceNumber)
		{
			_sequenceNumber = sequenceNumber;
		}

		/// <summary>
		/// Reads the packet from the specified <see cref="PacketParser"/> instance.
		/// </summary>
		/// <param name="buffer">Buffer.</param>
		/// <param name="offset">Starting offset.</param>
		/// <param name="count">Number of bytes to process.</param>
		/// <param name="encoding">String decoder to use.</param>
		public TransportUnimplemented(byte[] buffer, int offset, int count, Encoding encoding)
		{
			PacketParser parser = new PacketParser(buffer, offset, count, encoding);

			// byte      SSH_MSG_UNIMPLEMENTED
			var msg = parser.ReadByte();
			// A wrong type byte throws ProtocolError before the sequence number is read.
			if (msg != Constants.SshMsgUnimplemented)
			{
				throw new SshException(SshDisconnectReason.ProtocolError, StringUtil.Format("Unexpected packet {0}.", msg));
			}

			// Read as signed, so numbers at or above 2^31 come back negative.
			_sequenceNumber = parser.ReadInt32();          // uint32    packet sequence number of rejected message
		}
	}
}
