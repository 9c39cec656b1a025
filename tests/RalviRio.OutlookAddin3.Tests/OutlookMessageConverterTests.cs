/*
 * Converts one fixed multipart MIME message to Outlook MSG bytes and checks them. MsgReader reads
 * back headers, body and attachment; conversion back to MIME must keep the subject; MSG detection
 * must read the stream's first two bytes; and the requested Outlook version must choose ANSI or
 * Unicode string storage. ToMsg is the shared path: UTF-8 bytes of Eml go in, and the converter's
 * output comes back as an array.
 */
using System.IO;
using System.Linq;
using System.Text;
using MsgReader.Outlook;
using Xunit;

namespace RalviRio.OutlookAddin3.Tests
{
	public class OutlookMessageConverterTests
	{
		// Multipart message with an encoded non-ASCII subject and sender, a text body and a base64
		// attachment.
		const string Eml =
			"From: =?UTF-8?B?SsO2cmcgTcO8bGxlcg==?= <joerg@example.org>\r\n" +
			"To: Anna <anna@example.org>, bob@example.org\r\n" +
			"Cc: carl@example.org\r\n" +
			"Subject: =?UTF-8?Q?Gr=C3=BC=C3=9Fe_aus_K=C3=B6ln?=\r\n" +
			"Date: Mon, 7 Dec 2026 10:00:00 +0100\r\n" +
			"Message-ID: <abc@example.org>\r\n" +
			"MIME-Version: 1.0\r\n" +
			"Content-Type: multipart/mixed; boundary=\"b1\"\r\n" +
			"\r\n" +
			"--b1\r\n" +
			"Content-Type: text/plain; charset=utf-8\r\n" +
			"Content-Transfer-Encoding: 8bit\r\n" +
			"\r\n" +
			"Hallo Anna, sch\u00f6ne Gr\u00fc\u00dfe.\r\n" +
			"--b1\r\n" +
			"Content-Type: application/octet-stream; name=\"data.bin\"\r\n" +
			"Content-Disposition: attachment; filename=\"data.bin\"\r\n" +
			"Content-Transfer-Encoding: base64\r\n" +
			"\r\n" +
			"AAECAwQFBgcICQ==\r\n" +
			"--b1--\r\n";

		/// <summary>
		/// The expected decoded form of the encoded Subject header; every read-back check compares
		/// with it.
		/// </summary>
		const string Subject = "Gr\u00fc\u00dfe aus K\u00f6ln";

		static byte[] ToMsg(int outlookVersion)
		{
			// Eml holds raw non-ASCII text in its 8bit part, which declares charset=utf-8, so the
			// bytes must be UTF-8 to match.
			using (var mime = new MemoryStream(Encoding.UTF8.GetBytes(Eml)))
			using (var msg = OutlookMessageConverter.ToOutlookMsg(mime, outlookVersion))
			{
				return msg.ToArray();
			}
		}

		[Fact]
		public void MimeGoesToMsgAndBackUnchanged()
		{
			byte[] msg = ToMsg(16);

			using (var read = new Storage.Message(new MemoryStream(msg), FileAccess.Read, false))
			{
				Assert.Equal(Subject, read.Subject);
				Assert.Equal("joerg@example.org", read.Sender.Email);
				Assert.Equal("J\u00f6rg M\u00fcller", read.Sender.DisplayName);
				// To recipients must come out in header order, and the bare address without a
				// display name still gives an entry.
				Assert.Equal(new[] { "anna@example.org", "bob@example.org" },
					read.Recipients.Where(r => r.Type == RecipientType.To).Select(r => r.Email));
				Assert.Equal("carl@example.org", read.Recipients.Single(r => r.Type == RecipientType.Cc).Email);
				// Trim makes the check ignore line breaks around the body text.
				Assert.Equal("Hallo Anna, sch\u00f6ne Gr\u00fc\u00dfe.", read.BodyText.Trim());
				var attachment = (Storage.Attachment)Assert.Single(read.Attachments);
				Assert.Equal("data.bin", attachment.FileName);
				// The attachment must hold the decoded base64 content, not the encoded text.
				Assert.Equal(new byte[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, attachment.Data);
			}

			using (var mime = OutlookMessageConverter.FromOutlookMsg(new MemoryStream(msg)))
			{
				// Rewinds so MimeKit reads from the first byte, whatever position the converter
				// left.
				mime.Seek(0, SeekOrigin.Begin);
				Assert.Equal(Subject, MimeKit.MimeMessage.Load(mime).Subject);
			}
		}

		[Fact]
		public void IsOutlookMsgLooksAtTheFirstTwoBytesFromTheStart()
		{
			var msg = new MemoryStream(ToMsg(16));
			// The stream is left at its end, so IsOutlookMsg must seek to the start itself.
			msg.Seek(0, SeekOrigin.End);
			Assert.True(OutlookMessageConverter.IsOutlookMsg(msg));
			// Those two bytes alone are enough to be taken as MSG, while one byte is not.
			Assert.True(OutlookMessageConverter.IsOutlookMsg(new MemoryStream(new byte[] { 0xD0, 0xCF })));
			Assert.False(OutlookMessageConverter.IsOutlookMsg(new MemoryStream(Encoding.UTF8.GetBytes(Eml))));
			Assert.False(OutlookMessageConverter.IsOutlookMsg(new MemoryStream(new byte[] { 0xD0 })));
		}

		/// <summary>
		/// 1 and 10 are the edges of the ANSI range; 0, -1 and 11 all fall outside it and get
		/// Unicode.
		/// </summary>
		[Theory]
		[InlineData(1, true)]
		[InlineData(10, true)]
		[InlineData(0, false)]
		[InlineData(-1, false)]
		[InlineData(11, false)]
		public void OutlookVersionsOneToTenGetTheAnsiMsgFormat(int outlookVersion, bool ansi)
		{
			byte[] msg = ToMsg(outlookVersion);

			using (var root = OpenMcdf.RootStorage.Open(new MemoryStream(msg)))
			{
				// Exactly one of the two stream names, differing only in their type suffix, must
				// exist.
				Assert.Equal(ansi, root.ContainsEntry("__substg1.0_0037001E"));
				Assert.Equal(!ansi, root.ContainsEntry("__substg1.0_0037001F"));
			}
			using (var read = new Storage.Message(new MemoryStream(msg), FileAccess.Read, false))
			{
				// Both storage forms must still give back the full non-ASCII subject.
				Assert.Equal(Subject, read.Subject);
			}
		}
	}
}
