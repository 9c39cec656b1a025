using Rebex.Helpers;

namespace Rebex.Net
{
	/// <summary>
	/// Represents a SSH_MSG_KEX_DH_GEX_INIT.
	/// </summary> 
	internal class TransportKexDhGexInit : TransportKexDhInit
	{
		/// <summary>
		/// Writes Packet contents to the stream.
		/// </summary>
		public override void Write(EnhancedMemoryStream output)
		{
			// Same E payload as the base class; only the type code differs.
			Write(output, (byte)PacketType.KexDhGexInit);
			byte[] e = GetE();
			Write(output, e, false);
		}
		
		/// <summary>
		/// Initializes a new instance of the TransportKexDhGexInit class by using given E value.
		/// </summary>
		public TransportKexDhGexInit(byte[] E) : base(E)
		{
		}
	}
}
