using System;
using System.Text;

namespace Rebex.Net
{
	/// <summary>
	/// TransportIgnore packet.
	/// </summary>
	/// <remarks>
	/// RFC 4253
	/// Byte     SSH_MSG_IGNORE
	/// string   data
	/// </remarks>
	internal class TransportIgnore : Packet
	{
		/// <summary>
		/// Shared instance: this class never changes _data after construction.
		/// </summary>
		public static readonly TransportIgnore Empty = new TransportIgnore(new byte[0]);

		private byte[] _data;

		/// <summary>
		/// Writes the packet to the specified stream.
		/// </summary>
		/// <param name="output">Stream to write to.</param>
		public override void Write(EnhancedMemoryStream output)
		{
			Write(output, Constants.SshMsgIgnore); // byte   SSH_MSG_IGNORE
			// Null data is sent as a zero length with no bytes after it.
			if (_data != null)
			{
				Write(output, _data, false); // string   data
			}
			else
			{
				Write(output, 0u); // string   data
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TransportIgnore"/> class.
		/// </summary>
		public TransportIgnore(byte[] data)
		{
			_data = data;
		}

		/// <summary>
		/// Reads the packet from the specified <see cref="PacketParser"/> instance.
		/// </summary>
		/// <param name="buffer">Buffer.</param>
		/// <param name="offset">Starting offset.</param>
		/// <param name="count">Number of bytes to process.</param>
		/// <param name="encoding">String decoder to use.</param>
		public TransportIgnore(byte[] buffer, int offset, int count, Encoding encoding)
		{
			PacketParser parser = new PacketParser(buffer, offset, count, encoding);

			byte msg = parser.ReadByte(); // byte   SSH_MSG_IGNORE
			if (msg != Constants.SshMsgIgnore)
			{
				throw new SshException(SshDisconnectReason.ProtocolError, StringUtil.Format("Unexpected packet {0}.", msg));
			}

			// The data is kept as raw bytes and never decoded through the encoding.
			_data = parser.ReadBytes(); // string   data
		}
	}
}
