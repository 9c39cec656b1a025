using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Rebex.Security.Cryptography
{
	/// <summary>Defines the algorithms supported by Rebex asymmetric providers.</summary>
	[ComVisible(false)]
	public enum AsymmetricKeyAlgorithmId
	{
		/// <summary>RSA Asymmetric key technology.</summary>
		RSA = 0,
		/// <summary>Digital Signature Algorithm.</summary>
		DSA = 1,
		/// <summary>Diffie-Hellman key agreement protocol.</summary>
		DiffieHellman = 3,
		/// <summary>Elliptic curve key technology.</summary>
		ECDsa = 5,
		/// <summary>Elliptic Curve Diffie-Hellman Agreement protocol.</summary>
		ECDH = 6,
		/// <summary>Edwards 25519 key technology.</summary>
		EdDsa = 7
	}
}
