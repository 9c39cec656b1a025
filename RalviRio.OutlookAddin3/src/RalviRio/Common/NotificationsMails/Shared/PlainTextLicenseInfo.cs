/*
 * Writes license and server details as two labeled plain-text blocks into the given StringBuilder.
 * Values line up in one column because every label is padded to the width of the longest label
 * plus two. The two expiry lines are written only when their state is something other than
 * NotExpiring.
 */
using System;
using System.Linq;
using System.Text;

namespace RalviRio.Common.NotificationsMails.Shared
{
	public sealed class PlainTextLicenseInfo : PlainTextModelPart<MailNotificationsResources>
	{
		protected override void WriteModelTo(StringBuilder licenseInfoText)
		{
			// The width is the longest of the seven row labels plus two spaces; if the longest
			// label is 17 characters, every label is padded to 19. The two section headings are
			// not counted.
			int nameLength = new string[] {
				MailNotificationsStrings.LicensedTo, MailNotificationsStrings.SupportExpiryDate, MailNotificationsStrings.LicenseExpiryDate,
				MailNotificationsStrings.Users, MailNotificationsStrings.ServerName, MailNotificationsStrings.OS, MailNotificationsStrings.Version
			}.Aggregate((x, y) => (x.Length >= y.Length)? x : y).Length + 2;

			// Each section opens with its heading and a colon on its own line.
			licenseInfoText.AppendLine(MailNotificationsStrings.License + ":");
			licenseInfoText.AppendLine(MailNotificationsStrings.LicensedTo.PadRight(nameLength) + Model.LicensedTo);
			if (Model.SupportExpiryState != ObviTia.Model.LicenseExpiryState.NotExpiring)
			{
				licenseInfoText.AppendLine(MailNotificationsStrings.SupportExpiryDate.PadRight(nameLength) + Model.SupportExpiryDateText);
			}
			if (Model.LicenseExpiryState != ObviTia.Model.LicenseExpiryState.NotExpiring)
			{
				licenseInfoText.AppendLine(MailNotificationsStrings.LicenseExpiryDate.PadRight(nameLength) + Model.LicenseExpiryDateText);
			}
			licenseInfoText.AppendLine(MailNotificationsStrings.Users.PadRight(nameLength) + Model.NamedUsersText);
			// A blank line ends each section, including the last one.
			licenseInfoText.AppendLine();

			licenseInfoText.AppendLine(MailNotificationsStrings.Server + ":");
			licenseInfoText.AppendLine(MailNotificationsStrings.ServerName.PadRight(nameLength) + Model.ServerName);
			licenseInfoText.AppendLine(MailNotificationsStrings.OS.PadRight(nameLength) + Model.ServerOperatingSystem);
			licenseInfoText.AppendLine(MailNotificationsStrings.Version.PadRight(nameLength) + Model.VersionText);
			licenseInfoText.AppendLine();
		}
	}
}
