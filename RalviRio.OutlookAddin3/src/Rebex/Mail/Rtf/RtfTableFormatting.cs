using Rebex.Mail.Mime;

namespace Rebex.Mail.Rtf
{
	// Summary
	//  Table formating control. Holds all the information about this formatting.

	class RtfTableFormatting : RtfParagraphFormatting
	{

		// Summary
		//  Creates the Table fromatting class, which holds all the table formatting options.
		// Params
		//  RtfModel model
		//   Holder of this formatting.	
		public RtfTableFormatting(RtfModel model)
			: base(model)
		{
		}

		// Summary
		//  Returns the table formatting in html.
		// Retuns:
		//  Html string of the formatting
		internal override string GetHtml()
		{
			// The style is fixed and ignores the model, so every table renders borderless, with
			// collapsed, zero-width spacing between cells.
			return "border-style:none; border-spacing:0pt; border-collapse:collapse;";
		}
	}
}
