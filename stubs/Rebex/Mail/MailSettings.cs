// Stands in for the mail library's Rebex.Mail.MailSettings (the options a MailMessage loads and
// saves with), as OutlookMessageConverter sets them. MailMessage hands them on to MimeKit where
// MimeKit has a matching option.
using System.Runtime.InteropServices;

namespace Rebex.Mail
{
	[ComVisible(false)]
	public class MailSettings
	{
		/// <summary>Leaves the source stream open after MailMessage.Load.</summary>
		public bool DoNotCloseStreamAfterLoad { get; set; }

		/// <summary>Keeps a broken winmail.dat part as a plain attachment instead of failing.</summary>
		public bool IgnoreInvalidTnefMessages { get; set; }

		/// <summary>Parses headers leniently instead of failing on a malformed one.</summary>
		public bool IgnoreUnparsableHeaders { get; set; }

		/// <summary>Keeps a malformed signature part as it is instead of failing.</summary>
		public bool IgnoreUnparsableSignatures { get; set; }

		/// <summary>Keeps the MAPI properties of a loaded .msg file (the transport headers).</summary>
		public bool LoadMsgProperties { get; set; }

		/// <summary>Accepts certificates whatever their key usage says.</summary>
		public bool SkipCertificateUsageCheck { get; set; }

		/// <summary>Does not compare the signer with the sender.</summary>
		public bool SkipSenderCheck { get; set; }
	}
}
