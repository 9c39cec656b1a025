using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Security.Cryptography.Cng
{
	/// <summary>
	/// Enables to get an instance of asymmetric algorithms.
	/// </summary>
	internal class BCryptAsymmetricAlgorithmProvider : Interfaces.IAsymmetricAlgorithmProvider
	{
		private readonly BCryptAsymmetricAlgorithmDescriptor _descriptor;

		private BCryptAsymmetricAlgorithmProvider(BCryptAsymmetricAlgorithmDescriptor descriptor)
		{
			_descriptor = descriptor;
		}

		/// <summary>
		/// Tries to get provider for specified algorithm name.
		/// </summary>
		/// <param name="name">Algorithm name.</param>
		/// <returns>Returns provider for specified algorithm or null if there isn't any.</returns>
		public static Interfaces.IAsymmetricAlgorithmProvider TryGetProvider(string name)
		{
			// Returns null when the name is unsupported or no descriptor exists, so callers can
			// try other providers.
			if (!BCryptAsymmetricAlgorithmBase.IsSupported(name))
			{
				return null;
			}

			var descriptor = BCryptAsymmetricAlgorithmDescriptor.TryFindDescriptorByComplexName(name);
			if (descriptor == null)
			{
				return null;
			}
			
			return new BCryptAsymmetricAlgorithmProvider(descriptor);
		}

		Interfaces.IAsymmetricAlgorithm Interfaces.IAsymmetricAlgorithmProvider.CreateFromPrivateKey(PrivateKeyInfo privateKey)
		{
			var algorithm = _descriptor.CreateAlgorithm();
			algorithm.FromPrivateKey(privateKey);
			return algorithm;
		}

		Interfaces.IAsymmetricAlgorithm Interfaces.IAsymmetricAlgorithmProvider.CreateFromPublicKey(PublicKeyInfo publicKey)
		{
			var algorithm = _descriptor.CreateAlgorithm();
			algorithm.FromPublicKey(publicKey);
			return algorithm;
		}

		Interfaces.IAsymmetricAlgorithm Interfaces.IAsymmetricAlgorithmProvider.GenerateKey()
		{
			var algorithm = _descriptor.CreateAlgorithm();
			// Asking for the public key makes the new algorithm hold a key pair, which is then
			// returned.
			algorithm.GetPublicKey();
			return algorithm;
		}
	}
}
