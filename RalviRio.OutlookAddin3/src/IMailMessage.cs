/// <summary>
/// Read-only view of one mail message. Addresses come as IMailAddress arrays, alongside subject,
/// priority, body format, attachments and raw headers. The plain-text and HTML bodies are fetched
/// by separate methods.
/// </summary>
internal interface IMailMessage
{
	System.Nullable<System.DateTime> SupposedDateUtc
	{
		get;
	}

	RalviRio.Common.Mail.IMailAddress[] Sender
	{
		get;
	}

	RalviRio.Common.Mail.IMailAddress[] From
	{
		get;
	}

	RalviRio.Common.Mail.IMailAddress[] To
	{
		get;
	}

	RalviRio.Common.Mail.IMailAddress[] Cc
	{
		get;
	}

	RalviRio.Common.Mail.IMailAddress[] Bcc
	{
		get;
	}

	string Subject
	{
		get;
	}

	int Priority
	{
		get;
	}

	BodyFormat BodyFormat
	{
		get;
	}

	MessageBody GetPlainTextBody();

	MessageBody GetHtmlBody();

	Attachment[] Attachments
	{
		get;
	}

	string InternetMessageHeaders
	{
		get;
	}
}
