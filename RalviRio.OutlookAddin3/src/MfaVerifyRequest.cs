/// <summary>
/// Pairs a session ID with an MFA code and a trusted-device token request flag.
/// </summary>
internal sealed class MfaVerifyRequest
{
	public string SessionId { get; set; }

	public string MfaCode { get; set; }

	public bool RequestTrustedDeviceToken { get; set; }
}
