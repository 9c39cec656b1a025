/// <summary>
/// Reports success and the trusted-device token as plain data.
/// </summary>
internal sealed class TrustedDeviceResult
{
	public bool Success { get; set; }

	public string TrustedDeviceToken { get; set; }
}
