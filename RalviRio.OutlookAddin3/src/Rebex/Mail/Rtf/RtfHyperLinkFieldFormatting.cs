/*
 * Paragraph formatting for hyperlink fields that contributes no HTML markup: GetHtml always
 * returns an empty string.
 */
namespace Rebex.Mail.Rtf
{
    internal class RtfHyperLinkFieldFormatting : RtfParagraphFormatting
    {
        public RtfHyperLinkFieldFormatting(RtfModel model)
            : base(model)
        {
        }

        internal override string GetHtml()
        {
            return string.Empty;
        }
    }
}
