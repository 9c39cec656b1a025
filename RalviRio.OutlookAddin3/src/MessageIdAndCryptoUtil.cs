using System;
using RalviRio.Common.Text;

/// <summary>
/// Checks of the normalized forms the archive stores message identities in.
/// </summary>
internal static class MessageIdAndCryptoUtil
{
	/// <summary>
	/// True when the Message-ID is already in the form HeaderDecoding.NormalizeMessageID gives.
	/// </summary>
	public static bool IsMessageIDNormalized(string messageID)
	{
		return messageID != null && messageID == HeaderDecoding.NormalizeMessageID(messageID);
	}

	/// <summary>
	/// True for a header hash in the form Sha1.HashString gives: 40 lowercase hex digits.
	/// </summary>
	public static bool IsHeaderHashNormalized(string headerHash)
	{
		if (headerHash == null || headerHash.Length != 40)
			return false;
		foreach (char c in headerHash)
		{
			if (!((c >= '0' && c <= '9') || (c >= 'a' && c <= 'f')))
				return false;
		}
		return true;
	}

	/// <summary>
	/// Throws a FormatException for a header hash that IsHeaderHashNormalized refuses.
	/// </summary>
	public static void RequireHeaderHashNormalized(string headerHash)
	{
		if (!IsHeaderHashNormalized(headerHash))
			throw new FormatException("The header hash is not 40 lowercase hex digits.");
	}

	/// <summary>
	/// True for the ID of a cloud instance: a GUID in its hyphenated form.
	/// </summary>
	public static bool IsCloudInstanceID(string instanceID)
	{
		Guid guid;
		return Guid.TryParseExact(instanceID, "D", out guid);
	}

	/// <summary>
	/// The default port of a mail-sending protocol: 25 for "SMTP" and "SMTP-TLS" (STARTTLS on the
	/// plain port), 465 for "SMTP-SSL"; case is ignored.
	/// </summary>
	public static int GetDefaultPortFromProtocol(string protocol)
	{
		switch (protocol?.ToUpperInvariant())
		{
			case "SMTP":
			case "SMTP-TLS":
				return 25;
			case "SMTP-SSL":
				return 465;
			default:
				throw new ArgumentOutOfRangeException(nameof(protocol), protocol, "Unknown protocol.");
		}
	}
}
