using System;
using System.Text;

namespace Rebex.Net
{
	/// <summary>
	/// TransportDebug packet.
	/// </summary>
	/// <remarks>
	/// RFC 4253
	/// Byte     SSH_MSG_DEBUG
	/// boolean  always_display
	/// string   message in ISO-10646 UTF-8 encoding [RFC3629]
	/// string   language tag [RFC3066]
	/// </remarks>
	internal class TransportDebug : Packet
	{
		private bool _display;
		private string _message;
		private string _language;

		/// <summary>
		/// Gets the message.
		/// </summary>
		/// <value>The message.</value>
		public string Message
		{
			get { return _message; }
		}

        /// <summary>
		/// Reads the packet from the specified <see cref="PacketParser"/> instance.
		/// </summary>
		/// <param name="buffer">Buffer.</param>
		/// <param name="offset">Starting offset.</param>
		/// <param name="count">Number of bytes to process.</param>
		/// <param name="encoding">String decoder to use.</param>
		public TransportDebug(byte[] buffer, int offset, int count, Encoding encoding)
		{
			PacketParser parser = new PacketParser(buffer, offset, count, encoding);

			byte msg = parser.ReadByte(); // byte      SSH_MSG_DEBUG
			// A wrong type byte throws ProtocolError before any field is read.
			if (msg != Constants.SshMsgDebug)
			{
				throw new SshException(SshDisconnectReason.ProtocolError, StringUtil.Format("Unexpected packet {0}.", msg));
			}

			// Fields must be read in wire order. always_display has to be consumed before the
			// message, even though only Message is exposed.
			_display = parser.ReadBoolean(); // boolean   always_display
			_message = parser.ReadString(); // string    message in ISO-10646 UTF-8 encoding [RFC3629]
			_language = parser.ReadString(); // string    language tag [RFC3066]

		}
	}
}
