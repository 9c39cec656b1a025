using Rebex.Helpers;

namespace Rebex.Net
{
	/// <summary>
	/// Represents SSH_MSG_KEXDH_INIT (SSH Transport Layer Protocol).
	/// </summary>
	internal class TransportKexDhInit : Packet
	{
		private byte[] _E;

		/// <summary>
		/// Writes Packet contents to the stream.
		/// </summary>
		public override void Write(EnhancedMemoryStream output)
		{
			Write(output, (byte)PacketType.KexDhInit);
			// GetE is protected so that the group-exchange subclass can write the same E under its
			// own type code.
			Write(output, _E, false);
		}

		/// <summary>
		/// Gets _e.
		/// </summary>
		protected byte[] GetE()
		{
			return _E;
		}

		/// <summary>
		/// Prepares SSH_MSG_KEXDH_INIT for the SSH transport layer protocol.
		/// </summary>
		/// <param name="E">E (client's public key).</param>
		public TransportKexDhInit(byte[] E)
		{
			_E = E;
		}
	}
}
