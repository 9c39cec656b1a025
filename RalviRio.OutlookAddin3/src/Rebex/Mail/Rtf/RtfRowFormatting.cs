using System;
using System.Linq;
using Rebex.Mail.Mime;

namespace Rebex.Mail.Rtf
{
	// Summary
	//  Formatting records that affect entire rows.

	class RtfRowFormatting : RtfParagraphFormatting
	{
		// Summary
		//  Row alignment.
		public RtfAlignment Align { get; set; }
		
		// Summary
		//  Height of the row.
		public int RowHeight { get; set; }

		// Summary
		//  Half of the spacing between cells.
		public int HalfSpaceBetweenCells { get; set; }
		
		// Summary
		//  Indent row margin.
		public int LeftMostEdge { get; set; }

		// Summary
		//  Creates the RowFormatting class, which holds all the row formatting options.
		// Params
		//  RtfModel model
		//   Holder of this formatting.	
		public RtfRowFormatting(RtfModel model) : base(model) { }

		// Summary
		//  Returns Html from this class (no models need this).
		// Retuns:
		//  String.Empty.
		internal override string GetHtml()
		{

			// Rows add no inline style. The empty string means callers append nothing for row
			// formatting, whatever Align, RowHeight or the spacing values hold.
			return "";
		}
	}
}
