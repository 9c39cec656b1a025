using System.Text;

namespace Rebex.Net
{
	/// <summary>
	/// Represents a SSH_MSG_KEX_DH_GEX_GROUP.
	/// </summary>
	internal class TransportKexDhGexGroup : Packet
	{
		private readonly byte[] _p;
		private readonly byte[] _g;
		
		/// <summary>
		/// Gets the value of the private P variable.
		/// </summary>
		public byte[] GetP()
		{
			// The stored arrays are returned directly, not copied, so callers must not modify
			// them.
			return _p;
		}

		/// <summary>
		/// Gets the value of the private G variable.
		/// </summary>
		public byte[] GetG()
		{
			return _g;
		}
		
		/// <summary>
		/// Creates a new instance of the TransportKexDhGexGroup class by reading buffer.
		/// </summary>
		public TransportKexDhGexGroup(byte[] buffer, int offset, int count, System.Text.Encoding encoding)
		{
			PacketParser msg = new PacketParser(buffer, offset, count, encoding);
			byte type = msg.ReadByte();
			if (type != (byte)PacketType.KexDhGexGroup)
				throw new SshException(SshDisconnectReason.ProtocolError, StringUtil.Format("Unexpected packet {0}.", type));
			// The order must be p, then g.
			_p = msg.ReadBytes();
			_g = msg.ReadBytes();
		}
	}
}
