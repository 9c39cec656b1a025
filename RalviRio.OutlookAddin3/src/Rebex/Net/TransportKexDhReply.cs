using System.Text;
using System.Linq;

namespace Rebex.Net
{
	/// <summary>
	/// Represents a SSH_MSG_KEXDH_REPLY respond to SSH_MSG_KEXINIT (SSH Transport Layer Protocol).
	/// </summary>
	internal class TransportKexDhReply : Packet
	{
		private byte[] _key;
		private byte[] _f;
		private byte[] _signature;

		/// <summary>
		/// Gets _f.
		/// </summary>
		public byte[] GetF()
		{
			return _f;
		}

		/// <summary>
		/// Gets signature.
		/// </summary>
		public byte[] GetRawSignature()
		{
			// A 40-byte blob is the bare DSS form, r and s as two 20-byte big-endian values. The
			// host key name read from _key confirms DSS.
			if (_signature.Length == 40)
			{
				PacketParser reader = new PacketParser(_key, 0, _key.Length, EncodingTools.ASCII);
				string decodedHostKeyMethod = reader.ReadString();
				if (decodedHostKeyMethod == "ssh-dss")
				{
					// RFC 4253 6.6 SSH DSS specifies that signatures have a fixed length.  When signatures are
					// stored using this format, they are encoded as described in FIPS
					// 186-2.  Dss-Sig-Value has the value (r, s). The value r and s are
					// encoded as two 20 byte long unsigned integers in big endian byte
					// order each.
					EnhancedMemoryStream convertedSignature = new EnhancedMemoryStream(EncodingTools.ASCII);
					// The raw value is wrapped as name string plus blob, so callers get the same
					// layout as a full signature. Any other signature is returned unchanged.
					Write(convertedSignature, decodedHostKeyMethod);
					Write(convertedSignature, _signature, false);
					return convertedSignature.ToArray();
				}
			}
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
		/// Creates a new instance of the TransportKexDhReply by reading buffer.
		/// </summary>
		protected TransportKexDhReply(byte[] buffer, int offset, int count, PacketType expectedType, Encoding encoding)
		{
			PacketParser msg = new PacketParser(buffer, offset, count, encoding);
			byte type = msg.ReadByte();
			if (type != (byte)expectedType)
				throw new SshException(SshDisconnectReason.ProtocolError, StringUtil.Format("Unexpected packet {0}.", type));
			// The order must be host key blob, f, then signature.
			_key = msg.ReadBytes();
			_f = msg.ReadBytes();
			_signature = msg.ReadBytes();
		}

		/// <summary>
		/// Creates a new instance of the TransportKexDhReply by reading buffer.
		/// </summary>
		public TransportKexDhReply(byte[] buffer, int offset, int count, Encoding encoding) : this(buffer, offset, count, PacketType.KexDhReply, encoding)
		{
		}
	}
}
