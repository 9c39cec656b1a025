/*
 * Uses the same member names as the .NET SymmetricAlgorithm class: Key, IV and KeySize properties,
 * legal key sizes, encryptor and decryptor factories with and without an explicit key and IV, and
 * key and IV generation.
 */
namespace Rebex.Security.Cryptography.Cng
{
	internal interface ISymmetricAlgorithm
	{
		byte[] IV { get; set; }
		byte[] Key { get; set; }
		int KeySize { get; set; }

		System.Security.Cryptography.KeySizes[] LegalKeySizes { get; }

		System.Security.Cryptography.ICryptoTransform CreateDecryptor();
		System.Security.Cryptography.ICryptoTransform CreateDecryptor(byte[] key, byte[] iV);
		System.Security.Cryptography.ICryptoTransform CreateEncryptor();
		System.Security.Cryptography.ICryptoTransform CreateEncryptor(byte[] key, byte[] iV);

		void GenerateIV();
		void GenerateKey();
	}
}
