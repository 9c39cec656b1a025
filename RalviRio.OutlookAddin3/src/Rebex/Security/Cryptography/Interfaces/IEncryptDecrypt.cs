/*
 * Encrypts and decrypts byte arrays, with a check for whether given parameters are supported;
 * padding is PKCS #1 or OAEP.
 */
namespace Rebex.Security.Cryptography.Interfaces
{
	internal enum EncryptDecryptPaddingScheme
	{
		Pkcs1 = 1,
		Oaep = 2
	}

	internal interface IEncryptDecrypt
	{
		bool IsSupported(EncryptDecryptParameters paddingInfo);
		byte[] Decrypt(byte[] rgb, EncryptDecryptParameters paddingInfo);
		byte[] Encrypt(byte[] rgb, EncryptDecryptParameters paddingInfo);
	}
}
