using System.Runtime.InteropServices;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Defines signature key format.
	/// </summary>
	/// <exclude />
	[ComVisible(false)]
	public enum SignatureFormat
	{
		/// <summary>
		/// Raw signature format - the concatenation of components (r, s).
		/// </summary>
		Raw = 1,
		/// <summary>
		/// DER encoded PKCS #1 signature and padding.
		/// </summary>
		Pkcs = 2,
	}
}
