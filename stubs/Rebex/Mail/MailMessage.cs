// Stands in for the mail library's Rebex.Mail.MailMessage, with the members OutlookMessageConverter
// calls: Load (MIME or Outlook .msg), Save/DiSaveToMsg (MIME or .msg), and the S/MIME checks and
// unwrapping. MIME is parsed and written by MimeKit, .msg files are written by MsgKit and read by
// MsgReader.
using System;
using System.IO;
using System.Runtime.InteropServices;
using MimeKit;
using MimeKit.Cryptography;
using MsgReader.Outlook;

namespace Rebex.Mail
{
	[ComVisible(false)]
	public class MailMessage
	{
		private MimeMessage mime = new MimeMessage();

		public MailSettings Settings { get; set; } = new MailSettings();

		/// <summary>Loads a MIME message or an Outlook .msg file (told apart by the .msg file signature).</summary>
		public void Load(Stream input)
		{
			var data = new MemoryStream();
			input.CopyTo(data);
			if (!Settings.DoNotCloseStreamAfterLoad)
				input.Close();

			data.Position = 0;
			if (data.Length >= 8 && data.GetBuffer()[0] == 0xD0 && data.GetBuffer()[1] == 0xCF)
			{
				using (var msg = new Storage.Message(data, FileAccess.Read, false))
					mime = FromMsg(msg, Settings.LoadMsgProperties);
				return;
			}

			var options = ParserOptions.Default.Clone();
			var compliance = Settings.IgnoreUnparsableHeaders ? RfcComplianceMode.Loose : RfcComplianceMode.Strict;
			options.AddressParserComplianceMode = compliance;
			options.ParameterComplianceMode = compliance;
			options.Rfc2047ComplianceMode = compliance;
			mime = MimeMessage.Load(options, data);
		}

		/// <summary>Saves the message as MIME.</summary>
		public void Save(Stream output)
		{
			Save(output, MailFormat.Mime);
		}

		public void Save(Stream output, MailFormat format)
		{
			if (format == MailFormat.Mime)
				mime.WriteTo(FormatOptions.Default, output);
			else
				DiSaveToMsg(output, format);
		}

		/// <summary>
		/// Writes the message as an Outlook .msg file: MailFormat.OutlookMsg gives a Unicode .msg
		/// file, any other value but Mime the legacy (ANSI) .msg file of Outlook 2002 and older.
		/// </summary>
		public void DiSaveToMsg(Stream output, MailFormat format)
		{
			if (format == MailFormat.Mime)
				throw new ArgumentException("The format is no Outlook .msg format.", nameof(format));

			using (var eml = new MemoryStream())
			{
				mime.WriteTo(FormatOptions.Default, eml);
				eml.Position = 0;
				MsgKit.Converter.ConvertEmlToMsg(eml, output);
			}
		}

		public bool IsEncrypted
		{
			get
			{
				var pkcs7 = mime.Body as ApplicationPkcs7Mime;
				return mime.Body is MultipartEncrypted ||
					(pkcs7 != null && pkcs7.SecureMimeType == SecureMimeType.EnvelopedData);
			}
		}

		public bool IsSigned
		{
			get
			{
				var pkcs7 = mime.Body as ApplicationPkcs7Mime;
				return mime.Body is MultipartSigned ||
					(pkcs7 != null && pkcs7.SecureMimeType == SecureMimeType.SignedData);
			}
		}

		/// <summary>Decrypts the message with a key from the certificate stores; throws when none fits.</summary>
		public void Decrypt()
		{
			var pkcs7 = mime.Body as ApplicationPkcs7Mime;
			if (pkcs7 != null)
				mime.Body = pkcs7.Decrypt();
			else if (mime.Body is MultipartEncrypted encrypted)
				mime.Body = encrypted.Decrypt();
			else
				throw new InvalidOperationException("The message is not encrypted.");
		}

		/// <summary>Replaces the signed body by the content that was signed.</summary>
		public void RemoveSignature()
		{
			var pkcs7 = mime.Body as ApplicationPkcs7Mime;
			if (mime.Body is MultipartSigned signed && signed.Count > 0)
				mime.Body = signed[0];
			else if (pkcs7 != null && pkcs7.SecureMimeType == SecureMimeType.SignedData)
			{
				pkcs7.Verify(out MimeEntity content);
				mime.Body = content;
			}
			else
				throw new InvalidOperationException("The message is not signed.");
		}

		/// <summary>Builds the MIME form of a message read from an Outlook .msg file.</summary>
		private static MimeMessage FromMsg(Storage.Message msg, bool loadMsgProperties)
		{
			var result = new MimeMessage();
			if (loadMsgProperties && !string.IsNullOrEmpty(msg.TransportMessageHeaders))
			{
				// The transport headers carry what no other .msg property holds (Received, X-...);
				// the body's own headers come from the parts built below.
				using (var headers = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(msg.TransportMessageHeaders.TrimEnd() + "\r\n\r\n")))
				{
					foreach (var header in HeaderList.Load(headers))
					{
						if (!header.Field.StartsWith("Content-", StringComparison.OrdinalIgnoreCase) &&
							!header.Field.Equals("MIME-Version", StringComparison.OrdinalIgnoreCase))
							result.Headers.Add(header);
					}
				}
			}

			result.Subject = msg.Subject ?? string.Empty;
			if (msg.Sender != null && !string.IsNullOrEmpty(msg.Sender.Email))
			{
				result.From.Clear();
				result.From.Add(new MailboxAddress(msg.Sender.DisplayName, msg.Sender.Email));
			}

			result.To.Clear();
			result.Cc.Clear();
			result.Bcc.Clear();
			foreach (var recipient in msg.Recipients)
			{
				var address = new MailboxAddress(recipient.DisplayName, recipient.Email ?? string.Empty);
				if (recipient.Type == RecipientType.Cc)
					result.Cc.Add(address);
				else if (recipient.Type == RecipientType.Bcc)
					result.Bcc.Add(address);
				else
					result.To.Add(address);
			}

			if (msg.SentOn.HasValue)
				result.Date = msg.SentOn.Value;
			if (!string.IsNullOrEmpty(msg.Id))
				result.MessageId = msg.Id.Trim('<', '>');

			var body = new BodyBuilder { TextBody = msg.BodyText, HtmlBody = msg.BodyHtml };
			foreach (var item in msg.Attachments)
			{
				if (item is Storage.Attachment attachment)
				{
					var part = attachment.IsInline && !string.IsNullOrEmpty(attachment.ContentId) ?
						body.LinkedResources.Add(attachment.FileName, attachment.Data) :
						body.Attachments.Add(attachment.FileName, attachment.Data);
					if (attachment.IsInline && !string.IsNullOrEmpty(attachment.ContentId))
						part.ContentId = attachment.ContentId;
				}
				else if (item is Storage.Message embedded)
				{
					body.Attachments.Add(new MessagePart { Message = FromMsg(embedded, loadMsgProperties) });
				}
			}

			result.Body = body.ToMessageBody();
			return result;
		}
	}
}
