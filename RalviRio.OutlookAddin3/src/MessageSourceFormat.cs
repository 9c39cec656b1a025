/// <summary>
/// Message source formats: RFC 822, mbox and Outlook msg, with Unknown as the zero default.
/// </summary>
internal enum MessageSourceFormat
{
	Unknown,
	Rfc822,
	Mbox,
	OutlookMsg
}
