using System.Runtime.InteropServices;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Defines the encryption padding scheme.
	/// </summary>
	/// <exclude />
	[ComVisible(false)]
	public enum EncryptionPaddingScheme
	{
		/// <summary>
		/// Default padding scheme (Pkcs1 for RSA).
		/// </summary>
		Default = 0,
		/// <summary>
		/// PKCS #1 relates to RSA Encryption Standard.
		/// For more information see RFC 3447 and RFC 8017.
		/// </summary>
		Pkcs1 = 1,
		/// <summary>
		/// Public Key Cryptography Standards 1 Optimal Asymmetric Encryption Padding (OAEP).
		/// For more information see RFC 3447 and RFC 8017.
		/// </summary>
		Oaep = 2,
	}
}
