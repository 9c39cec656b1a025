/*
 * Builds the whole plain-text notification by joining the caption, the license and server summary,
 * the model's own notification text and the footer, in that order, with the same model passed to
 * each template.
 */
using System.Text;

internal sealed class NotificationTextTemplate : TextTemplateBase<NotificationModel>
{
    protected override void Execute(StringBuilder builder)
    {
        builder.Append(TemplateRenderer.Create<CaptionTextTemplate, MailBodyModel>(this.Model));
        builder.Append(TemplateRenderer.Create<LicenseInfoTextTemplate, LicenseInfoModel>(this.Model));
        builder.Append(this.Model.CreatePlainTextNotification());
        builder.Append(TemplateRenderer.Create<FooterTextTemplate, MailBodyModel>(this.Model));
    }
}
