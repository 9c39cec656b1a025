namespace Rebex.Mail.Rtf
{
	/// <summary>
	/// Base class for fields. Represents field group of compound bookmarks #BOOKMARKSTART and #BOOKMARKEND.
	/// </summary>
	internal abstract class RtfField : RtfParagraph
	{
		public RtfField(RtfModel model, RtfFormatting formatting) : base(model, formatting)
		{
		}

		public abstract RtfTextParagraph InnerTextParagraph { get;}

		/// <summary>
		/// A field's text goes into its inner text paragraph, so PutText appends there and not to a
		/// child node.
		/// </summary>
		public override RtfTextParagraph GetLastTextParagraph()
		{
			return InnerTextParagraph;
		}
	}
}
