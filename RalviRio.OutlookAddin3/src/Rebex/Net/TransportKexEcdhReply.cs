using System.Text;

namespace Rebex.Net
{
	/// <summary>
	/// Represents a SSH_MSG_KEXDH_REPLY respond to SSH_MSG_KEXINIT (SSH Transport Layer Protocol).
	/// </summary>
	internal class TransportKexEcdhReply : Packet
	{
		private byte[] _key;
		private byte[] _q_s;
		private byte[] _signature;

		/// <summary>
		/// Gets _q_s.
		/// </summary>
		public byte[] GetPublicKey()
		{
			return _q_s;
		}

		/// <summary>
		/// Gets signature.
		/// </summary>
		public byte[] GetRawSignature()
		{
			// Returned as read. Unlike TransportKexDhReply, no DSS conversion is done here.
			return _signature;
		}

		/// <summary>
		/// Gets _key.
		/// </summary>
		public byte[] GetKey()
		{
			return _key;
		}

		/// <summary>
		/// Creates a new instance of the TransportKexEcdhReply by reading buffer.
		/// </summary>
		protected TransportKexEcdhReply(byte[] buffer, int offset, int count, PacketType expectedType, Encoding encoding)
		{
			PacketParser msg = new PacketParser(buffer, offset, count, encoding);
			byte type = msg.ReadByte();
			// The parsed type must equal the expected code. The public constructor passes
			// KexDhReply, as ECDH shares the DH reply number.
			if (type != (byte)expectedType)
				throw new SshException(SshDisconnectReason.ProtocolError, StringUtil.Format("Unexpected packet {0}.", type));
			// The order must be host key blob, Q_S, then signature.
			_key = msg.ReadBytes();
			_q_s = msg.ReadBytes();
			_signature = msg.ReadBytes();
		}

		/// <summary>
		/// Creates a new instance of the TransportKexEcdhReply by reading buffer.
		/// </summary>
		public TransportKexEcdhReply(byte[] buffer, int offset, int count, Encoding encoding)
			: this(buffer, offset, count, PacketType.KexDhReply, encoding)
		{
		}
	}
}
