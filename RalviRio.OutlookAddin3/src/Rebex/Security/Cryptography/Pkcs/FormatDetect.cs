using System.Security.Cryptography;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Detects certificate and public/private key format from binary data.
	/// </summary>
	internal class FormatDetect : IAsn1Node
	{
		private Asn1Type[] _types = new Asn1Type[4];
		private int _count;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Rebex.Security.Cryptography.Pkcs.FormatDetect"/> class.
		/// </summary>
		public FormatDetect()
		{
		}

		/// <summary>
		/// Detects any known certificate or public/private key format.
		/// </summary>
		/// <param name="data">The Base-64 decoded data.</param>
		/// <param name="length">The valid bytes in <paramref name="data"/>.</param>
		/// <param name="format">The detected <see cref="T:Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo.KeyFormat"/>.</param>
		/// <param name="algorithm">The detected key algorithm.
		/// <see cref="F:Rebex.Security.Certificates.KeyAlgorithm.Unsupported"/> if sufficient information could not
		/// be extracted from the <paramref name="data"/> to determine the algorithm.</param>
		/// <param name="info">The detected key info string, <see langword="null"/> if the <paramref name=
		/// "format"/> does not support key info.</param>
		/// <returns>True if the <paramref name="data"/> was at least partially recognized.</returns>
		public static bool Detect(byte[] data, int length, out PrivateKeyInfo.KeyFormat format, out KeyAlgorithm algorithm, out string info)
		{
			FormatDetect detect = new FormatDetect();
			Asn1Decoder.Decode(detect, data, 0, length);
			// These defaults hold on every path. info stays null except for the SslEay layout.
			info = null;
			algorithm = KeyAlgorithm.Unsupported;
			format = PrivateKeyInfo.KeyFormat.PublicKey;

			if (detect._types[0] == Asn1Type.Integer)
			{
				if (detect._count < 3)
				{
					// not supported this way
					return false;
				}
				if (detect._types[1] == Asn1Type.Integer)
				{
					if (detect._types[2] != Asn1Type.Integer)
					{
						// not supported, should be Integer[3+]
						return false;
					}
					// looks like SSLeay format private key, we need more details to tell the difference between RSA
					// and DSA and others
					info = "";
					format = PrivateKeyInfo.KeyFormat.SslEay;
					// Any other count of three or more integers leaves format as SslEay but
					// returns false.
					if (detect._count == 6)
					{
						// DSA has 6 integers: version, p, q, g, y and x
						algorithm = KeyAlgorithm.DSA;
						return true;
					}
					else if (detect._count >= 9)
					{
						// RSA: version, then (m, pub, priv, p, q, e1, e2, coeff) and maybe other prime infos
						algorithm = KeyAlgorithm.RSA;
						return true;
					}
				}
				else if (detect._types[2] == Asn1Type.OctetString)
				{
					// private key in PKCS#8 format
					format = PrivateKeyInfo.KeyFormat.PrivateKey;
					return true;
				}
			}
			else if (detect._count == 2)
			{
				if (detect._types[1] == Asn1Type.OctetString)
				{
					// wrapped, encrypted, private key in PKCS#8 format
					format = PrivateKeyInfo.KeyFormat.EncryptedPrivateKey;
					algorithm = KeyAlgorithm.Unsupported;
					return true;
				}
				if (detect._types[1] == Asn1Type.BitString)
				{
					// public key in X.509/SPKI format
					format = PrivateKeyInfo.KeyFormat.PublicKey;
					return true;
				}
			}
			return false;
		}

		void IAsn1Node.Begin(Asn1Type type, bool constructed, int position)
		{
			Asn1Decoder.CheckType(Asn1Type.Sequence, type, constructed);
		}

		IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
		{
			// _count ends as the last element's position plus one, which is the element count.
			// Only the first four types are kept, so _types stays within its four slots.
			this._count = position + 1;
			if (position < 4)
			{
				this._types[position] = type;
			}
			// No child node is returned, so only each element's tag type and the count are
			// collected.
			return null;
		}

		void IAsn1Node.GrowNode(byte[] buffer, int offset, int count)
		{
		}

		void IAsn1Node.Finish()
		{
		}

		/// <summary>
		/// Saves the data into the specified <see cref="T:Rebex.Security.Cryptography.Asn1.Asn1Encoder"/>.
		/// </summary>
		/// <param name="output">The <see cref="T:Rebex.Security.Cryptography.Asn1.Asn1Encoder"/>.</param>
		public void Save(Asn1Encoder output)
		{
		}
	}
}
