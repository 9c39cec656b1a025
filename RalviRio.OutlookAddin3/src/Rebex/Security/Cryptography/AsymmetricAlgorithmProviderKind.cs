namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Asymmetric algorithm provider kind.
	/// </summary>
	/// <exclude />
	internal enum AsymmetricAlgorithmProviderKind
	{
		/// <summary>
		/// Any key provider (default).
		/// </summary>
		Any = 0,
		/// <summary>
		/// Managed key provider (without BCrypt capabilities).
		/// </summary>
		Managed = 1,
		/// <summary>
		/// Force use of BCrypt provider for key provider.
		/// </summary>
		BCrypt = 2,
	}
}
