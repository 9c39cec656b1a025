/*
 * Holds an RSA private key as the PKCS#1 RSAPrivateKey ASN.1 SEQUENCE: version, modulus, public
 * exponent, d, p, q, dp, dq, the q inverse and an optional trailing element. It is built from
 * RSAParameters, from a pair of readers carrying an "ssh-rsa" public part and a private part, or
 * left empty for the ASN.1 decoder to fill. The decoder calls Begin, then CreateNode once per
 * element position, then Finish. GetParameters turns the nodes back into RSAParameters, and Save
 * writes them in the same order they are decoded.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Asn1;
using Rebex.Security.Cryptography.Asymmetric;

namespace Rebex.Security.Cryptography.Pkcs
{
	internal class RsaPrivateKey : IAsn1Node
	{
		private readonly IntegerNode _version;
		private readonly IntegerNode _modulus;
		private readonly IntegerNode _exponent;
		private readonly IntegerNode _d;
		private readonly IntegerNode _p;
		private readonly IntegerNode _q;
		private readonly IntegerNode _dp;
		private readonly IntegerNode _dq;
		private readonly IntegerNode _inverseq;
		/// <summary>
		/// Set only when the decoder reaches a tenth element (otherPrimeInfos in PKCS#1); it stays
		/// null otherwise, and Save then omits it.
		/// </summary>
		private RawNode _otherPrimeInfos;
		/// <summary>
		/// Becomes true once the ninth element is requested, so Finish can reject sequences with
		/// fewer than nine elements.
		/// </summary>
		private bool _ok;

		/// <summary>
		/// Empty nodes that the decoder fills through CreateNode.
		/// </summary>
		public RsaPrivateKey()
		{
			_version = new IntegerNode();
			_modulus = new IntegerNode();
			_exponent = new IntegerNode();
			_d = new IntegerNode();
			_p = new IntegerNode();
			_q = new IntegerNode();
			_dp = new IntegerNode();
			_dq = new IntegerNode();
			_inverseq = new IntegerNode();
		}

		public RsaPrivateKey(RSAParameters rp)
		{
			_version = new IntegerNode(0);
			_modulus = new IntegerNode(rp.Modulus, false);
			_exponent = new IntegerNode(rp.Exponent, false);
			_d = new IntegerNode(rp.D, false);
			_p = new IntegerNode(rp.P, false);
			_q = new IntegerNode(rp.Q, false);

			// When either CRT exponent is missing, both are derived as dp = d mod (p−1) and dq = d
			// mod (q−1); for example, p=11, q=13, d=103 gives dp=3 and dq=7. InverseQ is never
			// derived and is copied as given.
			if ((rp.DP == null) || (rp.DQ == null))
			{
				var p1 = new BigInt(rp.P, false) - 1;
				var q1 = new BigInt(rp.Q, false) - 1;
				var d = new BigInt(rp.D, false);

				var dp = d % p1;
				var dq = d % q1;

				_dp = new IntegerNode(dp.ToArray(false), false);
				_dq = new IntegerNode(dq.ToArray(false), false);
			}
			else
			{
				_dp = new IntegerNode(rp.DP, false);
				_dq = new IntegerNode(rp.DQ, false);
			}
			_inverseq = new IntegerNode(rp.InverseQ, false);
		}

		/// <summary>
		/// The public reader must yield the type name, then the exponent, then the modulus. The
		/// private reader must yield d, p, q and the q inverse, in that order.
		/// </summary>
		internal RsaPrivateKey(BinaryReader publicKey, BinaryReader privateKey)
		{
			byte[] prefBytes = PrivateKeyInfo.ReadData(publicKey);
			// Throws before reading any other field unless the name is exactly the seven bytes
			// "ssh-rsa".
			if (prefBytes.Length != 7 || EncodingTools.ASCII.GetString(prefBytes, 0, prefBytes.Length) != "ssh-rsa")
			{
				throw new CryptographicException("Invalid RSA private key.");
			}

			byte[] exponent = PrivateKeyInfo.ReadData(publicKey);
			byte[] modulus = PrivateKeyInfo.ReadData(publicKey);

			byte[] d = PrivateKeyInfo.ReadData(privateKey);
			byte[] p = PrivateKeyInfo.ReadData(privateKey);
			byte[] q = PrivateKeyInfo.ReadData(privateKey);
			byte[] inverseq = PrivateKeyInfo.ReadData(privateKey);

			_version = new IntegerNode(0);
			_modulus = new IntegerNode(modulus, false);
			_exponent = new IntegerNode(exponent, false);
			_d = new IntegerNode(d, false);
			_p = new IntegerNode(p, false);
			_q = new IntegerNode(q, false);
			_inverseq = new IntegerNode(inverseq, false);

			// The private part carries no dp or dq, so both are computed as in the RSAParameters
			// constructor.
			var p1 = new BigInt(p, false) - 1;
			var q1 = new BigInt(q, false) - 1;
			var d1 = new BigInt(d, false);

			var dp = d1 % p1;
			var dq = d1 % q1;

			_dp = new IntegerNode(dp.ToArray(false), false);
			_dq = new IntegerNode(dq.ToArray(false), false);
		}

		/// <summary>
		/// Sizes are taken from the trimmed modulus: D gets the bounds len and len+1, and the
		/// prime-sized values get half of that.
		/// </summary>
		public RSAParameters GetParameters()
		{
			var result = new RSAParameters();
			result.Modulus = IntegerNode.Trim(_modulus.Value);
			int len = result.Modulus.Length;

			result.Exponent = IntegerNode.Trim(_exponent.Value);
			result.D = IntegerNode.Trim(_d.Value, len, len + 1);

			// For example, a 256-byte modulus gives 128 and 129 as the bounds for P, Q, DP, DQ and
			// InverseQ.
			len /= 2;
			result.P = IntegerNode.Trim(_p.Value, len, len + 1);
			result.Q = IntegerNode.Trim(_q.Value, len, len + 1);
			result.DP = IntegerNode.Trim(_dp.Value, len, len + 1);
			result.DQ = IntegerNode.Trim(_dq.Value, len, len + 1);
			result.InverseQ = IntegerNode.Trim(_inverseq.Value, len, len + 1);
			return result;
		}

		void IAsn1Node.Begin(Asn1Type type, bool constructed, int position)
		{
			Asn1Decoder.CheckType(Asn1Type.Sequence, type, constructed);
		}

		/// <summary>
		/// Positions follow the PKCS#1 field order, and any element past the tenth gets null.
		/// </summary>
		IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
		{
			switch (position)
			{
				case 0: return _version;
				case 1: return _modulus;
				case 2: return _exponent;
				case 3: return _d;
				case 4: return _p;
				case 5: return _q;
				case 6: return _dp;
				case 7: return _dq;
				case 8:
					_ok = true;
					return _inverseq;
				case 9:
					_otherPrimeInfos = new RawNode();
					return _otherPrimeInfos;
				default: return null;
			}
		}

		void IAsn1Node.GrowNode(byte[] buffer, int offset, int count)
		{
		}

		/// <summary>
		/// Throws when the sequence ended before its ninth element.
		/// </summary>
		void IAsn1Node.Finish()
		{
			if (!_ok)
			{
				throw new CryptographicException("Invalid RsaPrivateKey.");
			}
		}

		/// <summary>
		/// The optional element is written back only if it was decoded, so a key that was read and
		/// then saved keeps it.
		/// </summary>
		public void Save(Asn1Encoder output)
		{
			if (_otherPrimeInfos == null)
			{
				output.WriteSequence(
					_version,
					_modulus,
					_exponent,
					_d,
					_p,
					_q,
					_dp,
					_dq,
					_inverseq);
			}
			else
			{
				output.WriteSequence(
					_version,
					_modulus,
					_exponent,
					_d,
					_p,
					_q,
					_dp,
					_dq,
					_inverseq,
					_otherPrimeInfos);
			}
		}
	}
}
