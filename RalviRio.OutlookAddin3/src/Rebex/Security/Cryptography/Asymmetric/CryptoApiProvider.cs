using System;
using System.Security.Cryptography;

using Rebex.Security.Cryptography.Interfaces;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Security.Cryptography.Asymmetric
{
	/// <summary>
	/// Delegates asymmetric key/operation requests to the CryptoAPI.
	/// </summary>
	internal partial class CryptoApiProvider : IAsymmetricAlgorithmProvider
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CryptoApiProvider"/> class.
		/// </summary>
		private CryptoApiProvider()
		{
		}

		/// <summary>
		/// Tries to locate implementation of <see cref="RSA"/> operations provider.
		/// </summary>
		/// <param name="name">Algorithm name.</param>
		/// <returns>Initialized instance of the provider or <c>null</c> if algorithm is not supported.</returns>
		public static IAsymmetricAlgorithmProvider TryGetRsaProvider(string name)
		{
			AsymmetricKeyAlgorithmId keyAlgorithmId;
			int keyLength;
			// An unrecognized name returns null rather than throwing. The checks below then accept
			// only RSA with a key length that is a multiple of 64 from 512 to 4096, so 1024 or
			// 2048 pass but 1000 does not.
			if (!Algorithms.TryGetAlgorithmInfo(name, out keyAlgorithmId, out keyLength))
				return null;

			// ensure this is RSA
			if (keyAlgorithmId != AsymmetricKeyAlgorithmId.Rsa)
				return null;

			// ensure key length is valid
			if ((keyLength & 0x3F) != 0 || keyLength < 512 || keyLength > 4096)
				return null;

			// create suitable instance of the provider
			return new CryptoApiProvider();
		}

		/// <inheritdoc />
		public IAsymmetricAlgorithm CreateFromPublicKey(PublicKeyInfo publicKey)
		{
			if (publicKey == null)
				throw new ArgumentNullException("publicKey");

			// Non-RSA keys are rejected here because the key is built as RSA below; key length is
			// not rechecked.
			if (publicKey.KeyAlgorithm.ToAsymmetricKeyAlgorithmId() != AsymmetricKeyAlgorithmId.Rsa)
				throw new CryptographicException("Unsupported key algorithm.");

			return CryptoApiKey.CreateRsaPublicKey(publicKey);
		}
	}
}
