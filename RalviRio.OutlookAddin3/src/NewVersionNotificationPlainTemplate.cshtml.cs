/*
 * Writes the plain-text new-version notice: caption, body text, then either a support note or a
 * download line, then a hint line.
 */
using RalviRio.Common.NotificationsMails;
using System.Text;

internal sealed class NewVersionTextTemplate : TextTemplateBase<NewVersionModel>
{
    protected override void Execute(StringBuilder sb)
    {
        sb.AppendLine(SR.NewVersionNotificationCaption(this.Model.NewVersion) + ":");
        sb.AppendLine();
        sb.Append(SR.NewVersionNotificationText + " ");
        // The support note takes the place of the download line when support expiry is in the
        // Error state, or license expiry is and the key is not a trial.
        if (this.Model.SupportExpiryState == ExpiryState.Error || (this.Model.LicenseExpiryState == ExpiryState.Error && !this.Model.IsTrialProductKey))
        {
            sb.AppendLine(SR.NewVersionNotificationTextSupportExtension);
        }
        else
        {
            sb.AppendLine(SR.NewVersionNotificationTextDownload("'" + this.Model.DownloadUrl + "'"));
        }
        sb.AppendLine();
        // In plain text the hint gets only the link labels, with no URLs.
        sb.AppendLine(SR.NewVersionNotificationTextHint(SR.NewVersionNotificationTextChangeLog, SR.NewVersionNotificationTextUpdateNotices));
    }
#pragma warning restore 1591
}
