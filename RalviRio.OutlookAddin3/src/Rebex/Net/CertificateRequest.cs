using System;
using System.Collections;
using Rebex.Security.Certificates;

namespace Rebex.Net
{
	/// <summary>
	/// Implements CertificateRequest message.
	/// </summary>
	internal class CertificateRequest : Handshake
	{
		private byte[] types;
		private ushort[] algorithms;
		private DistinguishedName[] names;

		/// <summary>
		/// Gets collection of distinguished names of acceptable certificate issuers sent by the server.
		/// </summary>
		/// <value>Collection of distinguished names.</value>
		public DistinguishedName[] DistinguishedNames
		{
			get { return names; }
		}

		/// <summary>
		/// Gets the length of the handshake entity.
		/// </summary>
		/// <value>Length of the handshake entity.</value>
		public override int Length
		{
			get
			{
				int res = 4;
				// The 4-byte handshake header, then a one-byte count of certificate types followed
				// by the types.
				res += 1 + types.Length; // types
				if (algorithms != null)
				{
					// The algorithms field exists only when the array is set, which happens for
					// TLS 1.2 and later. It takes a 2-byte byte count plus two bytes per entry.
					res += 2 + algorithms.Length * 2; // algorithms
				}
				// This is the 2-byte total length of the issuer list. Each name then adds its own
				// 2-byte prefix.
				res += 2; // cas
				for (int i = 0; i < names.Length; i++)
				{
					res += names[i].ToArray().Length + 2;
				}
				return res;
			}
		}

		/// <summary>
		/// Copies handshake entity to the specified index of a byte array.
		/// </summary>
		/// <param name="array">Array to copy to.</param>
		/// <param name="index">Index of array to copy to.</param>
		public override void CopyTo(byte[] array, int index)
		{
			base.CopyTo(array, index);
			index += 4;

			array[index] = (byte)types.Length; // types length
			index++;

			types.CopyTo(array, index);
			index += types.Length;

			int length;
			if (algorithms != null)
			{
				length = algorithms.Length * 2;
				array[index] = (byte)((length >> 8) & 0xFF);
				array[index + 1] = (byte)(length & 0xFF);
				index += 2;
				for (int i = 0; i < algorithms.Length; i++)
				{
					// Values are written big-endian, so (4 * 256) + 1 becomes the bytes 4 then 1.
					array[index] = (byte)((algorithms[i] >> 8));
					array[index + 1] = (byte)(algorithms[i] & 0xFF);
					index += 2;
				}
			}

			// The list length is unknown until every name is serialized, so two bytes are skipped
			// here and filled in at the end.
			index += 2;
			int second = index;
			for (int i = 0; i < names.Length; i++)
			{
				byte[] res = names[i].ToArray();
				array[index] = (byte)((res.Length >> 8) & 0xFF);
				array[index + 1] = (byte)(res.Length & 0xFF);
				index += 2;
				res.CopyTo(array, index);
				index += res.Length;
			}

			// filling in the two bytes skipped before the names array
			index = index - second;
			// index now holds the bytes written for the names alone, without the 2-byte length
			// field itself.
			array[second - 2] = (byte)((index >> 8) & 0xFF);
			array[second - 1] = (byte)(index & 0xFF);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CertificateRequest" /> class.
		/// </summary>
		/// <param name="names">DistinguishedName array to build message with.</param>
		/// <param name="protocol">Protocol version used in communication.</param>
		public CertificateRequest(DistinguishedName[] names, TlsProtocol protocol)
			: base(HandshakeType.CertificateRequest)
		{
			this.names = names;
			this.types = new byte[] { 1, 2 }; // rsa sign, dss sign

			// Earlier versions have no algorithms field, so it stays null and Length and CopyTo
			// leave it out.
			if (protocol >= TlsProtocol.Tls12)
				this.algorithms = new ushort[] {
					(1 * 256) + 1, // md5 rsa
					(2 * 256) + 1, // sha1 rsa
					(4 * 256) + 1, // sha256 rsa
					(5 * 256) + 1, // sha384 rsa
					(6 * 256) + 1, // sha512 rsa
					(2 * 256) + 2, // sha1 dsa
			};
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CertificateRequest" /> class
		/// from an array of bytes.
		/// </summary>
		/// <param name="buffer">Byte array to retrieve CertificateRequest from.</param>
		/// <param name="offset">Index to start parsing at.</param>
		/// <param name="length">Length of the entity in the array.</param>
		/// <param name="protocol">Protocol version being used.</param>
		public CertificateRequest(byte[] buffer, int offset, int length, TlsProtocol protocol)
			: base(HandshakeType.CertificateRequest)
		{
			int i = offset + 4;

			if (offset + length < i + 1)
				throw new TlsException(AlertDescription.DecodeError, string.Format("Invalid {0} message.", "CertificateRequest"));

			int reslen = buffer[i];
			i++;

			if (offset + length < i + reslen)
				throw new TlsException(AlertDescription.DecodeError, string.Format("Invalid {0} message.", "CertificateRequest"));

			this.types = new byte[reslen];
			Array.Copy(buffer, i, this.types, 0, reslen);
			i += reslen;

			// The field is read only for TLS 1.2 and later, matching the writer. If protocol
			// differs from what the peer used, the following fields are read at the wrong offsets.
			if (protocol >= TlsProtocol.Tls12)
			{
				if (offset + length < i + 2)
					throw new TlsException(AlertDescription.DecodeError, string.Format("Invalid {0} message.", "CertificateRequest"));

				reslen = (buffer[i] * 256) + buffer[i + 1];
				i += 2;

				// Every entry is two bytes, so an odd byte count is malformed. A count of 12 bytes
				// gives 6 entries.
				if (offset + length < i + reslen || (reslen & 1) != 0)
					throw new TlsException(AlertDescription.DecodeError, string.Format("Invalid {0} message.", "CertificateRequest"));

				reslen /= 2;
				this.algorithms = new ushort[reslen];

				for (int j = 0; j < reslen; j++)
				{
					this.algorithms[j] = (ushort)((buffer[i] * 256) + buffer[i + 1]);
					i += 2;
				}
			}

			if (offset + length < i + 2)
				throw new TlsException(AlertDescription.DecodeError, string.Format("Invalid {0} message.", "CertificateRequest"));

			reslen = (buffer[i] * 256) + buffer[i + 1];
			i += 2;

			int last = i + reslen;

			ArrayList names = new ArrayList();
			while (i < last)
			{
				if (offset + length < i + 2)
					throw new TlsException(AlertDescription.DecodeError, string.Format("Invalid {0} message.", "CertificateRequest"));

				reslen = (buffer[i] * 256) + buffer[i + 1];
				if (offset + length < i + 2 + reslen)
					throw new TlsException(AlertDescription.DecodeError, string.Format("Invalid {0} message.", "CertificateRequest"));

				byte[] result = new byte[reslen];
				Array.Copy(buffer, i + 2, result, 0, reslen);
				DistinguishedName dn = new DistinguishedName(result);
				names.Add(dn);
				i += 2 + reslen;
			}

			// With no names the result is an empty array, not null, which the loops in Length and
			// CopyTo rely on.
			this.names = (DistinguishedName[])names.ToArray(typeof(DistinguishedName));
		}
	}
}
