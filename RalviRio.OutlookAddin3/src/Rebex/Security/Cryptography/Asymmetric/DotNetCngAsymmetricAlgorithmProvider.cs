/*
 * Decides whether an elliptic-curve algorithm name can be served by CNG and, if so, returns a
 * provider that builds DotNetCngAsymmetricAlgorithm instances. TryGetProvider resolves the name
 * through Algorithms. It accepts only ECDsa or ECDH on P-256, P-384 or P-521, and only when
 * Common.IsRecentWindows holds. It stores the algorithm, curve OID and byte key size, which the
 * interface methods forward to the matching static factory.
 */
namespace Rebex.Security.Cryptography.Asymmetric
{
	using Rebex.Security.Cryptography;
	using Rebex.Security.Cryptography.Interfaces;
	using Rebex.Security.Cryptography.Pkcs;

	internal class DotNetCngAsymmetricAlgorithmProvider: IAsymmetricAlgorithmProvider
	{
		private readonly AsymmetricKeyAlgorithmId _algorithmId;
		private readonly string _curve;
		private readonly int _byteKeySize;

		private
		DotNetCngAsymmetricAlgorithmProvider(AsymmetricKeyAlgorithmId algorithmId, string curve, int byteKeySize)
		{
			_algorithmId = algorithmId;
			_curve = curve;
			_byteKeySize = byteKeySize;
		}

		/// <summary>
		/// Every unsupported case returns null rather than throwing, so callers can fall back to
		/// another provider.
		/// </summary>
		public static
		IAsymmetricAlgorithmProvider TryGetProvider(string name)
		{
			if (!Common.IsRecentWindows)
				return null;

			AsymmetricKeyAlgorithmId algorithmId;
			string curve;
			int keySize, byteKeySize;

			if (!TryGetInfo(name, out algorithmId, out curve, out keySize, out byteKeySize))
				return null;

			switch (algorithmId)
			{
				case AsymmetricKeyAlgorithmId.ECDsa:
				// key agreement algorithm
				case AsymmetricKeyAlgorithmId.ECDH:
					break;

				// not supported by CNG
				default:
					return null;
			}

			switch (curve)
			{
				// P-256
				case "1.2.840.10045.3.1.7":
				// P-384
				case "1.3.132.0.34":
				// P-521
				case "1.3.132.0.35":
					break;

				// not supported by CNG
				default:
					return null;
			}

			return new DotNetCngAsymmetricAlgorithmProvider(algorithmId, curve, byteKeySize);
		}

		IAsymmetricAlgorithm IAsymmetricAlgorithmProvider.GenerateKey()
		{
			return DotNetCngAsymmetricAlgorithm.GenerateKey(_algorithmId, _curve);
		}

		IAsymmetricAlgorithm IAsymmetricAlgorithmProvider.CreateFromPrivateKey(PrivateKeyInfo privateKey)
		{
			return DotNetCngAsymmetricAlgorithm.CreateFromPrivateKey(_algorithmId, privateKey);
		}

		IAsymmetricAlgorithm IAsymmetricAlgorithmProvider.CreateFromPublicKey(PublicKeyInfo publicKey)
		{
			// The stored byte key size is passed along so the imported public blob matches the
			// curve.
			return DotNetCngAsymmetricAlgorithm.CreateFromPublicKey(_algorithmId, _byteKeySize, publicKey);
		}
		/// <summary>
		/// Only the algorithm id, curve OID, key size and byte key size are kept from the lookup;
		/// the other outputs are discarded.
		/// </summary>
		private static
		bool TryGetInfo(string name, out AsymmetricKeyAlgorithmId algorithmId, out string curve, out int keySize, out int byteKeySize)
		{
			// name-detection
			string __;
			int _;
			HashingAlgorithmId ____;

			return Algorithms.TryGetEllipticAlgorithmInfo(name, out __, out algorithmId, out curve, out keySize, out byteKeySize, out _, out ____);
		}

	}
}
