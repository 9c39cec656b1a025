using System;
using System.Text;

namespace Rebex.Net
{
    /// <summary>
	/// TransportServiceAccept packet.
	/// </summary>
	/// <remarks>
	/// RFC 4253
	/// Byte       SSH_MSG_SERVICE_ACCEPT
	/// string     service name
	/// </remarks>
	internal class TransportServiceAccept : Packet
	{
		private string _name;

		/// <summary>
		/// Writes the packet to the specified stream.
		/// </summary>
		/// <param name="output">Stream to write to.</param>
		public override void Write(EnhancedMemoryStream output)
		{
			Write(output, Constants.SshMsgServiceAccept); // byte       SSH_MSG_SERVICE_ACCEPT
			Write(output, _name);                         // string     service name
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TransportServiceAccept"/> class.
		/// </summary>
		/// <param name="name">Service name.</param>
		public TransportServiceAccept(string name)
		{
			// The name is stored as given, without any check.
			_name = name;
		}

		/// <summary>
		/// Reads the packet from the specified <see cref="PacketParser"/> instance.
		/// </summary>
		/// <param name="buffer">Buffer.</param>
		/// <param name="offset">Starting offset.</param>
		/// <param name="count">Number of bytes to process.</param>
		/// <param name="encoding">String decoder to use.</param>
		public TransportServiceAccept(byte[] buffer, int offset, int count, Encoding encoding)
		{
			// The given encoding is what decodes the service name.
			var parser = new PacketParser(buffer, offset, count, encoding);

			// byte       SSH_MSG_SERVICE_ACCEPT
			var msg = parser.ReadByte();
			// A wrong type byte throws ProtocolError, and _name is never set.
			if (msg != Constants.SshMsgServiceAccept)
			{
				throw new SshException(
					SshDisconnectReason.ProtocolError,
					StringUtil.Format("Unexpected packet {0}.", msg)
				);
			}

			// The service name is the only field after the type byte; any trailing bytes are not
			// read.
			_name = parser.ReadString();                  // string     service name
		}
	}
}
