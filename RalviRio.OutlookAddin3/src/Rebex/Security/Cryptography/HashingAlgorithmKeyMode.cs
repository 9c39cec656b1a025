using System.Runtime.InteropServices;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Describes the ways how to obtain the key of keyed hashing algorithm.
	/// </summary>
	/// <exclude />
	[ComVisible(false)]
	public enum HashingAlgorithmKeyMode
	{
		/// <summary>
		/// Key of the keyed hashing algorithm is not supported.
		/// </summary>
		None = 0,
		/// <summary>
		/// Use the base algorithm hash provider to create keyed hash.
		/// </summary>
		HMAC = 1,
	}
}
