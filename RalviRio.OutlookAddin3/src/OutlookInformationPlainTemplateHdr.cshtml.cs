/*
 * Writes the mail caption followed by a blank line, as plain text.
 */
using System.Text;

internal sealed class CaptionTextTemplate : TextTemplateBase<MailBodyModel>
{
    protected override void Execute(StringBuilder builder)
    {
        builder.AppendLine(this.Model.Caption);
        builder.AppendLine();
    }
}
