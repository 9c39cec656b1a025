using System.Text;
using Rebex.Security.Cryptography;

namespace Rebex.Net
{
	/// <summary>
	/// Represents a SSH_MSG_KEX_DH_GEX_REPLY.
	/// </summary>
	internal class TransportKexDhGexReply : TransportKexDhReply
	{
		/// <summary>
		/// Initializes a new instance of the TransportKexDhGexReply class by reading buffer.
		/// </summary>
		public TransportKexDhGexReply(byte[] buffer, int offset, int count, Encoding encoding) : base(buffer, offset, count, PacketType.KexDhGexReply, encoding)
		{
		}
	}
}
