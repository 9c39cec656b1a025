using System;
using Rebex.Helpers;

namespace Rebex.Net
{
	/// <summary>
	/// Represents deprecated SSH_MSG_KEX_DH_GEX_REQUEST_OLD.
	/// </summary>
	internal class TransportKexDhGexRequestOld : Packet
	{
		private readonly int _size;

		/// <summary>
		/// Writes Packet contents to the stream.
		/// </summary>
		public override void Write(EnhancedMemoryStream output)
		{
			// The old form carries only the preferred size, with no min or max.
			Write(output, (byte)PacketType.KexDhGexRequestOld);
			Write(output, (UInt32)_size);
		}
		
		/// <summary> 
		/// Initializes a new instance of the TransportKexDhGexRequestOld class.
		/// </summary>
		public TransportKexDhGexRequestOld(int size)
		{
			_size = size;
		}
	}
}
