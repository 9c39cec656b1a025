/*
 * Holds an RSA public key as the PKCS#1 RSAPublicKey ASN.1 SEQUENCE of modulus and exponent. It is
 * built from RSAParameters or left empty for the decoder to fill. The decoder calls Begin, then
 * CreateNode by position, then Finish, which throws unless the second element was reached.
 */
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Cryptography.Pkcs
{
	internal class RsaPublicKey : IAsn1Node
	{
		private bool _ok;
		private readonly IntegerNode _modulus = new IntegerNode();
		private readonly IntegerNode _exponent = new IntegerNode();

		public RsaPublicKey()
		{
		}

		/// <summary>
		/// Replaces the nodes set by the field initializers, which is allowed because the fields
		/// are readonly and this is a constructor.
		/// </summary>
		public RsaPublicKey(RSAParameters rp)
		{
			_modulus = new IntegerNode(rp.Modulus, false);
			_exponent = new IntegerNode(rp.Exponent, false);
		}

		public RSAParameters GetParameters()
		{
			return new RSAParameters
			{
				Modulus = IntegerNode.Trim(_modulus.Value),
				Exponent = IntegerNode.Trim(_exponent.Value),
			};
		}

		void IAsn1Node.Begin(Asn1Type type, bool constructed, int position)
		{
			Asn1Decoder.CheckType(Asn1Type.Sequence, type, constructed);
		}

		/// <summary>
		/// Elements past the second get null, and reaching the exponent marks the key complete.
		/// </summary>
		IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
		{
			switch (position)
			{
				case 0: return _modulus;
				case 1:
					_ok = true;
					return _exponent;

				default: return null;
			}
		}

		void IAsn1Node.GrowNode(byte[] buffer, int offset, int count)
		{
		}

		void IAsn1Node.Finish()
		{
			if (!_ok)
			{
				throw new CryptographicException("Invalid RsaPublicKey.");
			}
		}

		public void Save(Asn1Encoder output)
		{
			output.WriteSequence(_modulus, _exponent);
		}
	}
}
