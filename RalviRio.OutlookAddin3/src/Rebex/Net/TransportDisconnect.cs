using System;
using System.Text;

namespace Rebex.Net
{
	/// <summary>
	/// TransportDisconnect packet.
	/// </summary>
	/// <remarks>
	/// RFC 4253
	/// Byte     SSH_MSG_DISCONNECT
	/// uint32   reason code
	/// string   description in ISO-10646 UTF-8 encoding [RFC3629]
	/// string   language tag [RFC3066]
	/// </remarks>
	internal class TransportDisconnect : Packet
	{
		private uint _reason;
		private string _description;
		private string _language;

		/// <summary>
		/// Reason.
		/// </summary>
		public SshDisconnectReason Reason
		{
			get
			{
				// Codes below HostNotAllowedToConnect or above IllegalUserName read as Unknown.
				// Codes in between are cast as they are, and the raw value stays in _reason.
				if (_reason < ((uint)SshDisconnectReason.HostNotAllowedToConnect) ||
					_reason > ((uint)SshDisconnectReason.IllegalUserName))
				{
					return SshDisconnectReason.Unknown;
				}

				return (SshDisconnectReason)_reason;
			}
		}

		/// <summary>
		/// Description.
		/// </summary>
		public string Description
		{
			get { return _description; }
		}

		/// <summary>
		/// Writes the packet to the specified stream.
		/// </summary>
		/// <param name="output">Stream to write to.</param>
		public override void Write(EnhancedMemoryStream output)
		{
			Write(output, Constants.SshMsgDisconnect); // byte      SSH_MSG_DISCONNECT
			Write(output, _reason); // uint32    reason code
			Write(output, _description); // string    description in ISO-10646 UTF-8 encoding [RFC3629]
			Write(output, _language); // string    language tag [RFC3066]
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TransportDisconnect"/> class.
		/// </summary>
		/// <param name="reason">Reason.</param>
		/// <param name="description">Description.</param>
		public TransportDisconnect(uint reason, string description)
		{
			_reason = reason;
			// Trailing periods are removed. A null description throws NullReferenceException here.
			_description = description.TrimEnd('.'); // otherwise Tectia may crash
			// The language tag is always sent as an empty string.
			_language = "";
		}

		/// <summary>
		/// Reads the packet from the specified <see cref="PacketParser"/> instance.
		/// </summary>
		/// <param name="buffer">Buffer.</param>
		/// <param name="offset">Starting offset.</param>
		/// <param name="count">Number of bytes to process.</param>
		/// <param name="encoding">String decoder to use.</param>
		public TransportDisconnect(byte[] buffer, int offset, int count, Encoding encoding)
		{
			PacketParser parser = new PacketParser(buffer, offset, count, encoding);

			byte msg = parser.ReadByte(); // byte      SSH_MSG_DISCONNECT
			// Any other message type ends the connection with ProtocolError.
			if (msg != Constants.SshMsgDisconnect)
			{
				throw new SshException(SshDisconnectReason.ProtocolError, StringUtil.Format("Unexpected packet {0}.", msg));
			}

			// The raw code is stored unchecked; the range mapping happens only in Reason.
			_reason = parser.ReadUInt32(); // reason code
			_description = parser.ReadString(); // description in ISO-10646 UTF-8 encoding [RFC3629]
			_language = parser.ReadString(); // language tag [RFC3066]
		}
	}
}
