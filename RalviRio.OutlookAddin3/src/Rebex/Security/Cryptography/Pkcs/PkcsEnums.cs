using System;
using System.Runtime.InteropServices;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Specifies which certificates of the chain are included.
	/// </summary>
	[ComVisible(false)]
	public enum CertificateIncludeOption
	{
		/// <summary>
		/// LeaveExisting is -1, outside the 0 to 3 range of the other options.
		/// </summary>
		LeaveExisting = -1,
		None = 0,
		ExcludeRoot = 1,
		EndCertificateOnly = 2,
		WholeChain = 3
	}

	/// <summary>
	/// Certificate revocation list status flags.
	/// </summary>
	[ComVisible(false)]
	[Flags]
	public enum CertificateRevocationListStatus : long
	{
		/// <summary>
		/// Valid is zero, so a status is valid only with no flag set. Test flags with a mask,
		/// because several can be set together.
		/// </summary>
		Valid = 0L,
		TimeNotValid = 1L,
		IssuerMismatch = 2L,
		UnknownCriticalExtension = 4L,
		WrongCrlUpdateTime = 8L,
		WrongIssuerUsage = 16L,
		SignatureNotValid = 32L,
		Malformed = 64L
	}

	internal enum GeneralNameKind
	{
		/// <summary>
		/// Values are the X.509 GeneralName choice tags, so tags 0, 3 and 5 have no member here.
		/// </summary>
		Rfc822 = 1,
		Dns = 2,
		DirectoryName = 4,
		Uri = 6,
		IPAddress = 7
	}

	internal enum KeyUsageCheckType
	{
		/// <summary>
		/// NoCheck is zero, so a default value performs no key usage check.
		/// </summary>
		NoCheck = 0,
		Cms = 1,
		SMime = 2
	}

	/// <summary>
	/// Private key file formats.
	/// </summary>
	[ComVisible(false)]
	public enum PrivateKeyFormat
	{
		/// <summary>
		/// Base64Pkcs8 is zero, so a default value selects it.
		/// </summary>
		Base64Pkcs8 = 0,
		Putty = 1,
		OpenSsh = 2,
		RawPkcs8 = 3,
		NewOpenSsh = 4
	}

	[Flags]
	internal enum ReasonFlags
	{
		/// <summary>
		/// Bits follow the DER BIT STRING with the first content byte as the low byte: bit 0
		/// (Unused) is 0x80 and bit 8 (AACompromise) is 0x8000.
		/// </summary>
		Unused = 128,
		KeyCompromise = 64,
		CACompromise = 32,
		AffiliationChanged = 16,
		Superseded = 8,
		CessationOfOperation = 4,
		CertificateHold = 2,
		PrivilegeWithdrawn = 1,
		AACompromise = 32768
	}

	/// <summary>
	/// Result of a revocation check.
	/// </summary>
	[ComVisible(false)]
	public enum RevocationCheckStatus
	{
		/// <summary>
		/// Starts at 1, so zero is not a defined result.
		/// </summary>
		IssuerMismatch = 1,
		NotSuitable = 2,
		NotRevoked = 3,
		Revoked = 4
	}

	/// <summary>
	/// Reason of certificate revocation.
	/// </summary>
	[ComVisible(false)]
	public enum RevocationReason
	{
		Unspecified = 0,
		KeyCompromise = 1,
		CACompromise = 2,
		AffiliationChanged = 3,
		Superseded = 4,
		CessationOfOperation = 5,
		CertificateHold = 6,
		/// <summary>
		/// Value 7 is skipped, as in the X.509 CRLReason codes.
		/// </summary>
		RemoveFromCrl = 8
	}

	/// <summary>
	/// Signature options.
	/// </summary>
	[Flags]
	[ComVisible(false)]
	public enum SignatureOptions : long
	{
		/// <summary>
		/// Each option is one bit, and no member is zero.
		/// </summary>
		DisableSignedAttributes = 1L,
		DisableMicrosoftExtensions = 2L,
		DisableSMimeCapabilities = 4L,
		SkipCertificateUsageCheck = 8L
	}

	/// <summary>
	/// Signature validation status flags.
	/// </summary>
	[Flags]
	[ComVisible(false)]
	public enum SignatureValidationStatus : long
	{
		/// <summary>
		/// Failures combine as separate bits, and no member names the empty set.
		/// </summary>
		CertificateNotValid = 1L,
		CertificateNotAvailable = 2L,
		UnsupportedDigestAlgorithm = 4L,
		UnsupportedSignatureAlgorithm = 8L,
		InvalidSignature = 16L,
		InvalidKeyUsage = 32L,
		ContentTypeMismatch = 64L
	}

	/// <summary>
	/// Subject identifier type.
	/// </summary>
	[ComVisible(false)]
	public enum SubjectIdentifierType
	{
		Unknown = 0,
		IssuerAndSerialNumber = 1,
		SubjectKeyIdentifier = 2,
		PublicKey = 4
	}
}
