using System;
using Rebex.Helpers;

namespace Rebex.Net
{
	/// <summary>
	/// Represents a SSH_MSG_KEX_DH_GEX_REQUEST.
	/// </summary>
	internal class TransportKexDhGexRequest : Packet
	{
		private readonly int _min;
		private readonly int _size;
		private readonly int _max;

		/// <summary>
		/// Writes Packet contents to the stream.
		/// </summary>
		public override void Write(EnhancedMemoryStream output)
		{
			// Min, preferred and max are group sizes in bits, each a uint32, in this order.
			// Negative ints wrap to large values.
			Write(output, (byte)PacketType.KexDhGexRequest);
			Write(output, (UInt32)_min);
			Write(output, (UInt32)_size);
			Write(output, (UInt32)_max);
		}
		
		/// <summary>
		/// Initializes a new instance of the TransportKexDhGexRequest class.
		/// </summary>
		public TransportKexDhGexRequest(int min, int size, int max)
		{
			_min = min;
			_size = size;
			_max = max;
		}
	}
}
