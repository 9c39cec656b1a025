/// <summary>
/// Holds an MFA session's ID, whether a code is required, and a secret.
/// </summary>
internal sealed class MfaSessionInfo
{
	public string SessionID { get; set; }

	public bool MfaCodeRequired { get; set; }

	public string MFASecret { get; set; }
}
