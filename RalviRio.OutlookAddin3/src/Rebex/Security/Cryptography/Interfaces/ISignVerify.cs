/*
 * Signing contracts. One signs and verifies hashes, with a check for whether given parameters are
 * supported. The other signs and verifies whole messages under a hashing algorithm id. Padding is
 * None, PKCS #1 or PSS.
 */
namespace Rebex.Security.Cryptography.Interfaces
{
	internal enum SignVerifyPaddingScheme
	{
		None = -1,
		Pkcs1 = 1,
		Pss = 2,
	}

	internal interface ISignVerify
	{
		bool IsSupported(SignVerifyParameters signVerifyParameters);
		byte[] SignHash(byte[] hash, SignVerifyParameters signVerifyParameters);
		bool VerifyHash(byte[] hash, byte[] signature, SignVerifyParameters signVerifyParameters);
	}

	internal interface ISignVerifyMessage
	{
		byte[] SignMessage(byte[] message, HashingAlgorithmId hashAlgorithm);
		bool VerifyMessage(byte[] message, HashingAlgorithmId hashAlgorithm, byte[] signature);
	}
}
