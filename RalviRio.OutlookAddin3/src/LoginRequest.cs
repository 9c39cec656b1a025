/// <summary>
/// Holds user name, password, trusted-device token and culture names for a login.
/// </summary>
internal sealed class LoginRequest
{
	public string Username { get; set; }
	public string Password { get; set; }
	public string TrustedDeviceToken { get; set; }

	public string Culture { get; set; }
	public string UiCulture { get; set; }
}
