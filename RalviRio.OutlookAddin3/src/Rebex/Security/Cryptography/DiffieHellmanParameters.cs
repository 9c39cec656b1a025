using System;
using System.Runtime.InteropServices;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Defines the parameters for Diffie Hellman public/private key.
	/// </summary>
	[ComVisible(false)]
	[Serializable]
	public struct DiffieHellmanParameters
	{
		/// <summary>The P parameter of the DH key exchange algorithm.</summary>
		public byte[] P;

		/// <summary>The G parameter of the DH key exchange algorithm.</summary>
		public byte[] G;

		/// <summary>The private component.</summary>
		/// <remarks><para>The X value is the component that is meant to be secret. When using ephemeral keys,
		/// the X component does not need to persist beyond the key exchange.</para>
		/// <para>When using static private keys, the X component should persist for as long as the derived shared secrets
		/// are in use; it would typically be only stored in extremely secure storage.</para></remarks>
		public byte[] X;

		/// <summary>The public property of the DH key exchange algorithm.</summary>
		public byte[] Y;
	}
}
