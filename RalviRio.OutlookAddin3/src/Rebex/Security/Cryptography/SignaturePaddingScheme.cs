using System.Runtime.InteropServices;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Defines the signature padding scheme.
	/// </summary>
	/// <exclude />
	[ComVisible(false)]
	public enum SignaturePaddingScheme
	{
		/// <summary>
		/// Default padding scheme (Pkcs1 for RSA).
		/// </summary>
		Default = 0,
		/// <summary>
		/// PKCS #1 relates to RSA Signature Standard.
		/// For more information see RFC 3447 and RFC 8017.
		/// </summary>
		Pkcs1 = 1,
		/// <summary>
		/// Probabilistic Signature Scheme.
		/// For more information see RFC 3447 and RFC 8017.
		/// </summary>
		Pss = 2,
	}
}
