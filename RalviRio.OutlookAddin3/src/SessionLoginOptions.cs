/// <summary>
/// Login option bits; each is a distinct power of two so they combine, with None as zero.
/// </summary>
[System.Flags]
internal enum SessionLoginOptions
{
	None = 0,
	ExternalAuthentication = 1,
	DontExpire = 2,
	DontAuditLogin = 4,
	DontValidateUserAgent = 8
}
