/*
 * Abstract base for paragraph formattings. Clone makes a shallow member-wise copy, so reference
 * fields stay shared.
 */
namespace Rebex.Mail.Rtf
{
    internal abstract class RtfParagraphFormatting : RtfFormatting
    {
        public RtfParagraphFormatting(RtfModel model)
            : base(model)
        {
        }

        public override RtfFormatting Clone()
        {
            return (RtfFormatting)MemberwiseClone();
        }
    }
}
