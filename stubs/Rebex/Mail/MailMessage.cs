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
			using (var msg = new MemoryStream())
			{
				mime.WriteTo(FormatOptions.Default, eml);
				eml.Position = 0;
				MsgKit.Converter.ConvertEmlToMsg(eml, msg);
				if (format != MailFormat.OutlookMsg)
					ToAnsiMsg(msg);
				msg.Position = 0;
				msg.CopyTo(output);
			}
		}

		const string PropertiesStream = "__properties_version1.0";
		const uint StoreSupportMaskTag = 0x340D0003;
		const uint StoreUnicodeOk = 0x00040000;
		const uint MessageCodepageTag = 0x3FFD0003;

		/// <summary>
		/// Turns the Unicode .msg file MsgKit wrote into the ANSI form older Outlook versions read:
		/// every PT_UNICODE string property becomes PT_STRING8 in the message's code page (1252
		/// when none is set), and the store no longer claims Unicode support.
		/// </summary>
		static void ToAnsiMsg(MemoryStream msg)
		{
			msg.Position = 0;
			using (var root = OpenMcdf.RootStorage.Open(msg, OpenMcdf.StorageModeFlags.LeaveOpen))
			{
				ToAnsi(root, 32, null);
				root.Flush();
			}
		}

		/// <summary>
		/// Converts one storage (message 32, embedded message 24, recipient or attachment 8 bytes of
		/// property stream header) and the storages below it.
		/// </summary>
		static void ToAnsi(OpenMcdf.Storage storage, int headerSize, System.Text.Encoding ansi)
		{
			byte[] props;
			using (var stream = storage.OpenStream(PropertiesStream))
			{
				props = new byte[stream.Length];
				stream.Read(props, 0, props.Length);
			}

			if (ansi == null)
			{
				int codepage = 1252;
				for (int i = headerSize; i + 16 <= props.Length; i += 16)
				{
					if (BitConverter.ToUInt32(props, i) == MessageCodepageTag)
						codepage = BitConverter.ToInt32(props, i + 8);
				}
				ansi = System.Text.Encoding.GetEncoding(codepage);
			}

			for (int i = headerSize; i + 16 <= props.Length; i += 16)
			{
				uint tag = BitConverter.ToUInt32(props, i);
				if (tag == StoreSupportMaskTag)
				{
					uint mask = BitConverter.ToUInt32(props, i + 8) & ~StoreUnicodeOk;
					Array.Copy(BitConverter.GetBytes(mask), 0, props, i + 8, 4);
				}
				if ((tag & 0xFFFF) != 0x001F)
					continue;

				string name = "__substg1.0_" + tag.ToString("X8");
				byte[] text;
				using (var stream = storage.OpenStream(name))
				{
					text = new byte[stream.Length];
					stream.Read(text, 0, text.Length);
				}
				string value = System.Text.Encoding.Unicode.GetString(text).TrimEnd('\0');
				byte[] bytes = ansi.GetBytes(value + "\0");
				storage.Delete(name);
				using (var stream = storage.CreateStream(name.Substring(0, name.Length - 4) + "001E"))
					stream.Write(bytes, 0, bytes.Length);

				Array.Copy(BitConverter.GetBytes((tag & 0xFFFF0000) | 0x001E), 0, props, i, 4);
				Array.Copy(BitConverter.GetBytes(bytes.Length), 0, props, i + 8, 4);
			}

			using (var stream = storage.OpenStream(PropertiesStream))
				stream.Write(props, 0, props.Length);

			foreach (var entry in new System.Collections.Generic.List<OpenMcdf.EntryInfo>(storage.EnumerateEntries()))
			{
				if (entry.Type != OpenMcdf.EntryType.Storage)
					continue;
				if (entry.Name.StartsWith("__recip_version1.0_", StringComparison.Ordinal) ||
					entry.Name.StartsWith("__attach_version1.0_", StringComparison.Ordinal))
					ToAnsi(storage.OpenStorage(entry.Name), 8, ansi);
				else if (entry.Name == "__substg1.0_3701000D")
					ToAnsi(storage.OpenStorage(entry.Name), 24, ansi);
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
