using System;

/// <summary>
/// Encryption of the archive's data with its key container. What the add-in's code names of it
/// are the two errors it reports when a key file cannot be used.
/// </summary>
internal sealed class CryptoProvider
{
	/// <summary>
	/// The key file belongs to another installation.
	/// </summary>
	[Serializable]
	public sealed class ForeignException : Exception
	{
		public ForeignException(string message)
			: base(message)
		{
		}
	}

	/// <summary>
	/// The key needed to decrypt the data is not in the key container.
	/// </summary>
	[Serializable]
	public sealed class EncryptionKeyMissingException : Exception
	{
		public EncryptionKeyMissingException(string message)
			: base(message)
		{
		}
	}
}
