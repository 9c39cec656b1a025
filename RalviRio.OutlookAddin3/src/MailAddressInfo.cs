/// <summary>
/// One address of a mail header field: the e-mail address and the display name, either of which may be null.
/// </summary>
internal sealed class MailAddressInfo : RalviRio.Common.Mail.IMailAddress
{
	public string DisplayName { get; set; }

	public string EmailAddress { get; set; }
}
