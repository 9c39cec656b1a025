/*
 * Derives the TLS master secret from a premaster secret, either in managed code or by sending a
 * TLS_PRF request to a KeyMaterialDeriver. Both variants take the protocol, the signature hash and
 * the seed. Disposing clears or releases whatever holds the secret.
 */
using System;
using System.Text;
using Rebex.Net;
using Rebex.Security.Certificates;

namespace Rebex.Security.Cryptography
{
	internal abstract class TlsMasterSecretDeriver : IDisposable
	{
		public abstract byte[] GetMasterSecret(TlsProtocol protocol, SignatureHashAlgorithm alg, byte[] seed);

		public abstract void Dispose();
	}

	internal class TlsMasterSecretDeriverRaw : TlsMasterSecretDeriver
	{
		public TlsMasterSecretDeriverRaw(byte[] preMasterSecret)
		{
			_preMasterSecret = preMasterSecret;
		}

		public byte[] Secret
		{
			get { return _preMasterSecret; }
		}

		public override byte[] GetMasterSecret(TlsProtocol protocol, SignatureHashAlgorithm alg, byte[] seed)
		{
			//
			// The master secret is always 48 bytes. The master secret
			// derivation is computed
			//
			// master_secret =
			//     PRF(pre_master_secret, "master secret",
			//         ClientHello.random + ServerHello.random)[0..47];
			//
			if (protocol < TlsProtocol.Tls12)
				alg = SignatureHashAlgorithm.MD5SHA1;
			
			var digest = new PseudoRandomDeriveBytes(alg, _preMasterSecret, "master secret", seed);
			try
			{
				return digest.GetBytes(48);
			}
			finally
			{
				digest.Reset();
			}
		}

		public override void Dispose()
		{
			// Zeroes the premaster array in place; Secret returns that same array, so anyone
			// reading it later sees zeros.
			Array.Clear(_preMasterSecret, 0, _preMasterSecret.Length);
		}

		private readonly byte[] _preMasterSecret;
	}

	internal class TlsMasterSecretDeriverCng : TlsMasterSecretDeriver
	{
		public TlsMasterSecretDeriverCng(KeyMaterialDeriver inner)
		{
			_inner = inner;
		}

		public override byte[] GetMasterSecret(TlsProtocol protocol, SignatureHashAlgorithm alg, byte[] seed)
		{
			var derivParameters = new KeyDerivationParameters();
			derivParameters.KeyDerivationFunction = "TLS_PRF";
			derivParameters.TlsProtocolVersion = (int) protocol;
			derivParameters.Seed = seed;

			// notice that this does not have extra null terminator (unlike windows)
			derivParameters.Label = EncodingTools.ASCII.GetBytes(@"master secret");

			// Only TLS 1.2 and later send a hash choice, which is looked up by the enum value's
			// name.
			if (protocol >= TlsProtocol.Tls12)
			{
				derivParameters.HashAlgorithm = Algorithms.GetHashAlgorithmId(alg.ToString());
			}
			return _inner.DeriveKeyMaterial(derivParameters);
		}

		public override void Dispose()
		{
			_inner.Dispose();
		}

		private readonly KeyMaterialDeriver _inner;
	}
}
