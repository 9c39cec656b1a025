namespace Rebex.Net
{
	/// <summary>
	/// Represents SSH_MSG_KEXDH_INIT for Elliptic Curve Diffie-Hellman key exchange (SSH Transport Layer Protocol).
	/// </summary>
	internal class TransportKexEcdhInit : Packet
	{
		private byte[] _Q_C;

		/// <summary>
		/// Writes Packet contents to the stream.
		/// </summary>
		public override void Write(EnhancedMemoryStream output)
		{
			// ECDH reuses the classic KEXDH_INIT type code. Only the payload, the client's
			// ephemeral key Q_C, differs.
			Write(output, (byte)PacketType.KexDhInit);
			Write(output, _Q_C, false);
		}

		/// <summary>
		/// Gets Q_C.
		/// </summary>
		protected byte[] GetPublicKey()
		{
			return _Q_C;
		}

		/// <summary>
		/// Prepares SSH_MSG_KEXDH_INIT for the SSH transport layer protocol.
		/// </summary>
		/// <param name="Q_C">Q_C (client's public key).</param>
		public TransportKexEcdhInit(byte[] Q_C)
		{
			_Q_C = Q_C;
		}
	}
}
