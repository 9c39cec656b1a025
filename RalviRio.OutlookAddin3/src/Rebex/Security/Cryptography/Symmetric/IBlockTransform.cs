/*
 * Encrypts or decrypts exactly one block of BlockLength bytes, between offsets in an input array
 * and an output array.
 */
namespace Rebex.Security.Cryptography.Symmetric
{
	internal interface IBlockTransform
	{
		int BlockLength { get; }

		void EncryptOneBlock(byte[] input, int inputOffset, byte[] output, int outputOffset);
		void DecryptOneBlock(byte[] input, int inputOffset, byte[] output, int outputOffset);
	}
}
