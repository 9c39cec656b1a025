namespace Rebex.Mail.Rtf
{
	/// <summary>
	/// Represents RTF paragraph. Last paragraph is simply { and }, generates </p>
	/// </summary>
	internal abstract class RtfParagraph : RtfModelNode
	{
		public RtfParagraph(RtfModel model, RtfFormatting formatting) : base(model, formatting)
		{
		}

		/// <summary>
		/// PutText writes here; a null result makes it drop the text.
		/// </summary>
		public abstract RtfTextParagraph GetLastTextParagraph();
	}
}
