using System.Runtime.InteropServices;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Lists well-known message digest hashing algorithms.
	/// </summary>
	/// <exclude />
	[ComVisible(false)]
	public enum HashingAlgorithmId
	{
		/// <summary>
		/// Secure Hash Algorithm.
		/// </summary>
		SHA1 = 1,
		/// <summary>
		/// Values start at 1 with SHA1, so a zero value names no algorithm.
		/// </summary>
		SHA224 = 2,
		SHA256 = 3,
		SHA384 = 4,
		SHA512 = 5,
		MD4 = 6,
		MD5 = 7,
	}
}
