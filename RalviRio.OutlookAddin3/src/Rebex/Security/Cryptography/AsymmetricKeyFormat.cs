using System.Runtime.InteropServices;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Defines asymmetric key formats.
	/// </summary>
	[ComVisible(false)]
	public enum AsymmetricKeyFormat
	{
		/// <summary>
		/// Values start at 1, so zero is not a defined format.
		/// </summary>
		ECPrivateKey = 1,
		RawPublicKey = 2,
		RawPrivateKey = 3
	}
}
