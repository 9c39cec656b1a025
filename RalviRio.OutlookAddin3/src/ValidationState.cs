/// <summary>
/// Why a server certificate was not accepted. NoProblem (0) is the state of a ValidationException
/// made without one.
/// </summary>
internal enum ValidationState
{
	NoProblem = 0,
	Expired,
	Revoked,
	RevocationStatusUnknown,
	ThumbPrintMismatch,
	ServerNameInGPOButCertNotTrusted,
	UnspecifiedError,
}
