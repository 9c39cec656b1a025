/*
 * Writes the plain-text license and server summary as two blocks of label-value lines, each block
 * ending in a blank line. Every label is padded to one common width so the values line up in a
 * column. The support and license expiry lines are left out when their state is Hidden.
 */
using System.Text;
using RalviRio.Common.NotificationsMails;
using System.Linq;

internal sealed class LicenseInfoTextTemplate : TextTemplateBase<LicenseInfoModel>
{
    protected override void Execute(StringBuilder builder)
    {
        // Width is the longest label's length plus two, e.g. a longest label of 18 characters
        // gives 20, so each value starts after 20 characters; the empty seed makes the width at
        // least 2.
        var IndentMaxKeyLength = new[]
        {
            SR.LicensedTo,
            SR.SupportExpiryDate,
            SR.LicenseExpiryDate,
            SR.Users,
            SR.ServerName,
            SR.OS,
            SR.Version
        }.Aggregate(string.Empty, (max, cur) => max.Length > cur.Length ? max : cur)
         .Length + 2;

        {

            builder.AppendLine(SR.License + ":");
            builder.Append(SR.LicensedTo.PadRight(IndentMaxKeyLength));
            builder.AppendLine(this.Model.LicensedTo);

            if (this.Model.SupportExpiryState != ExpiryState.Hidden)
            {
                builder.Append(SR.SupportExpiryDate.PadRight(IndentMaxKeyLength));
                builder.AppendLine(this.Model.SupportExpiryDateText);
            }

            if (this.Model.LicenseExpiryState != ExpiryState.Hidden)
            {
                builder.Append(SR.LicenseExpiryDate.PadRight(IndentMaxKeyLength));
                builder.AppendLine(this.Model.LicenseExpiryDateText);
            }

            builder.Append(SR.Users.PadRight(IndentMaxKeyLength));
            builder.AppendLine(this.Model.NamedUsersText);
            
            builder.AppendLine();
        }

        {

            builder.AppendLine(SR.Server + ":");

            builder.Append(SR.ServerName.PadRight(IndentMaxKeyLength));
            builder.AppendLine(this.Model.ServerName);

            builder.Append(SR.OS.PadRight(IndentMaxKeyLength));
            builder.AppendLine(this.Model.ServerOperatingSystem);

            builder.Append(SR.Version.PadRight(IndentMaxKeyLength));
            builder.AppendLine(this.Model.VersionText);
            
            builder.AppendLine();
        }
    }
}
