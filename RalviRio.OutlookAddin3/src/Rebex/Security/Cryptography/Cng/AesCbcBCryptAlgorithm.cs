/*
 * Binds the BCrypt symmetric base class to AES in CBC mode, or to a caller-supplied descriptor
 * that replaces both choices.
 */
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography.Cng
{
    internal class AesCbcBCryptAlgorithm : BCryptSymmetricAlgorithmBase
    {
		internal AesCbcBCryptAlgorithm()
			: base(BCryptAlgorithmName.Aes, CipherMode.CBC)
		{
		}

		internal AesCbcBCryptAlgorithm(
			BCryptSymmetricAlgorithmDescriptor bCryptSymmetricAlgorithmDescriptor)
			: base(bCryptSymmetricAlgorithmDescriptor)
		{
		}
	}
}
