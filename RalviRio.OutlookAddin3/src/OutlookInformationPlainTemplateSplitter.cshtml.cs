/*
 * Writes a blank line and then the footer text, closing the plain-text body.
 */
using RalviRio.Common.NotificationsMails;
using System.Text;
using System.Web;

internal sealed class FooterTextTemplate : TextTemplateBase<MailBodyModel>
{
    protected override void Execute(StringBuilder builder)
    {
        builder.AppendLine();
        builder.AppendLine(this.Model.Footer);
    }
}
