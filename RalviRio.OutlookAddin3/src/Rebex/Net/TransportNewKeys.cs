namespace Rebex.Net
{
	/// <summary>
	/// Represents a new keys request (SSH Transport Layer Protocol).
	/// </summary>
	internal class TransportNewKeys : Packet
	{
		/// <summary>
		/// Writes Packet contents to the stream.
		/// </summary>
		public override void Write(EnhancedMemoryStream output)
		{
			// NEWKEYS has no payload; the type byte is the whole message.
			Write(output, (byte)PacketType.NewKeys);
		}

		/// <summary>
		/// Creates a new instance of the TransportNewKeys.
		/// </summary>
		public TransportNewKeys()
		{

		}

		/// <summary>
		/// Creates a new instance of the TransportNewKeys by reading the buffer.
		/// </summary>
		public TransportNewKeys(byte[] buffer, int offset, int count, System.Text.Encoding encoding)
		{
			PacketParser msg = new PacketParser(buffer, offset, count, encoding);
			byte type = msg.ReadByte();
			// Only the type byte is checked, because there is nothing else to read.
			if (type != (byte)PacketType.NewKeys)
				throw new SshException(SshDisconnectReason.ProtocolError, StringUtil.Format("Unexpected packet {0}.", type));
		}
	}
}
