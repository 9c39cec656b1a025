using System.Runtime.InteropServices;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Symmetric key algorithm type identifier.
	/// </summary>
	/// <exclude />
	[ComVisible(false)]
	public enum SymmetricKeyAlgorithmId
	{
		/// <summary>
		/// Advanced Encryption Standard.
		/// </summary>
		AES = 0,
		/// <summary>
		/// Triple DES.
		/// </summary>
		TripleDES = 1,
		/// <summary>
		/// Twofish.
		/// </summary>
		Twofish = 2,
		/// <summary>
		/// DES encryption.
		/// </summary>
		DES = 3,
		/// <summary>
		/// Rc2 Encryption.
		/// </summary>
		ArcTwo = 4,
		/// <summary>
		/// Rc4 Encryption.
		/// </summary>
		ArcFour = 5,
		/// <summary>
		/// Blowfish encryption.
		/// </summary>
		Blowfish = 6
	}
}
