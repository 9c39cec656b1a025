/*
 * Binds the BCrypt symmetric base class to AES in ECB mode and drops any IV before the base class
 * creates a transform.
 */
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Symmetric;

namespace Rebex.Security.Cryptography.Cng
{
	internal class AesEcbBcryptAlgorithm : BCryptSymmetricAlgorithmBase
	{
		internal AesEcbBcryptAlgorithm()
			: base(BCryptAlgorithmName.Aes, CipherMode.ECB)
		{
		}

		internal AesEcbBcryptAlgorithm(
			BCryptSymmetricAlgorithmDescriptor bCryptSymmetricAlgorithmDescriptor)
			: base(bCryptSymmetricAlgorithmDescriptor)
		{
		}

		/// <summary>
		/// This override applies to instances built by either constructor, whatever the descriptor
		/// holds.
		/// </summary>
		internal override ICryptoTransform CreateTransform(
			TransformMode transformMode,
			byte[] key,
			byte[] iv)
		{
			return base.CreateTransform(transformMode, key, null);	// ECB mode does not need iv
		}
	}
}
