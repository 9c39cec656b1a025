using System;
using Rebex.Security.Certificates;

namespace Rebex.Net
{
	/// <summary>
	/// Implements Server Certificate message.
	/// </summary>
	internal class HandshakeCertificate : Handshake
	{
		private CertificateChain chain;
		private int len;

		/// <summary>
		/// Gets the length of the handshake entity.
		/// </summary>
		/// <value>Length of the handshake entity.</value>
		public override int Length
		{
			// The 4-byte handshake header and the 3-byte chain length come on top of len, which
			// already counts each certificate's own 3-byte prefix. For one 1000-byte certificate,
			// len is 1003 and Length is 1010.
			get { return len + 7; }
		}

		/// <summary>
		/// Copies handshake entity to the specified index of a byte array.
		/// </summary>
		/// <param name="array">Array to copy to.</param>
		/// <param name="index">Index of array to copy to.</param>
		public override void CopyTo(byte[] array, int index)
		{
			// The base writes the 4-byte handshake header, so the chain length starts right after
			// it.
			base.CopyTo(array, index);
			index += 4;
			array[index] = (byte)((len >> 16) & 0xFF);
			array[index + 1] = (byte)((len >> 8) & 0xFF);
			array[index + 2] = (byte)(len & 0xFF);
			index += 3;

			byte[] data;
			for (int i = 0; i < chain.Count; i++)
			{
				data = chain[i].GetRawCertData();
				array[index] = (byte)((data.Length >> 16) & 0xFF);
				array[index + 1] = (byte)((data.Length >> 8) & 0xFF);
				array[index + 2] = (byte)(data.Length & 0xFF);
				index += 3;
				data.CopyTo(array, index);
				index += data.Length;
			}
		}

		/// <summary>
		/// Gets the algorithm of the key contained in the certificate sent.
		/// </summary>
		/// <value>KeyAlgorithm of the key in the certificate.</value>
		public KeyAlgorithm KeyAlgorithm
		{
			// An empty chain has no leaf certificate, so Unsupported is returned instead.
			get { return this.chain.Count > 0 ? this.chain.LeafCertificate.KeyAlgorithm : KeyAlgorithm.Unsupported; }
		}

		/// <summary>
		/// Gets the certificate or certificate array received.
		/// </summary>
		/// <value>CertificateChain containing certificates received.</value>
		public CertificateChain Certificates
		{
			get { return this.chain; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HandshakeCertificate" /> class
		/// from the array of bytes.
		/// </summary>
		/// <param name="buffer">Byte array to retrieve parameters from.</param>
		/// <param name="offset">Index to start parsing at.</param>
		/// <param name="length">Length of the entity in the array.</param>
		public HandshakeCertificate(byte[] buffer, int offset, int length)
			: base(HandshakeType.Certificate)
		{
			int i = offset + 4;

			if (offset + length < i + 3)
				throw new TlsException(AlertDescription.DecodeError, string.Format("Invalid {0} message.", "Certificate"));

			// Big-endian 24-bit length of the whole certificate list.
			int reslen = (buffer[i] << 16) | (buffer[i + 1] << 8) | buffer[i + 2];
			this.len = reslen;
			i += 3;
			int last = i + reslen;

			this.chain = new CertificateChain();
			while (i < last)
			{
				// for-each-certificate validation
				if (offset + length < i + 3)
					throw new TlsException(AlertDescription.DecodeError, string.Format("Invalid {0} message.", "Certificate"));

				// Each entry is a 3-byte big-endian length followed by that many certificate
				// bytes.
				reslen = (buffer[i] << 16) | (buffer[i + 1] << 8) | buffer[i + 2];
				// for-each-certificate validation
				if (offset + length < i + 3 + reslen)
					throw new TlsException(AlertDescription.DecodeError, string.Format("Invalid {0} message.", "Certificate"));

				byte[] res = new byte[reslen];
				Array.Copy(buffer, i + 3, res, 0, reslen);
				Certificate cert = new Certificate(res);
				this.chain.Add(cert);
				i += 3 + reslen;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HandshakeCertificate" /> class
		/// from the CertificateChain array.
		/// </summary>
		/// <param name="chain">CertificateChain containing certificates to build from.</param>
		public HandshakeCertificate(CertificateChain chain)
			: base(HandshakeType.Certificate)
		{
			this.chain = chain;
			this.len = 0;
			// Must count exactly what CopyTo writes for each certificate, a 3-byte length plus the
			// raw data. An empty chain gives len 0.
			for (int i = 0; i < this.chain.Count; i++)
				this.len += 3 + this.chain[i].GetRawCertData().Length;
		}
	}
}
