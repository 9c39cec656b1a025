using System.Collections.Generic;

namespace Rebex.Mail.Rtf
{
	internal class RtfModel
	{
		// Holds last implemented control word.
		public string LastImplementedControlWord;

		// ID of default font.
		private int _defaultFontId = -1;

		// RTF file has root and destination is where we are putting data. We can have several destinations.
		private RtfParagraph _destination; // where all text is put

		// RTF defines last paragraph thanks to {. } tags. But we are creating subparagraph for newly created tag. So we need to
		// seperate real destination in RTF file and "current state" destination for me.
		// _destination defines current subparagraph - All text is put into that subparagraph.
		// _root == standard destination
		private RtfParagraph _root;

		// Goes from leaf to root
		private readonly Stack<RtfTextFormatting> _textFormattingStack;

		// Goes from leaf to root
		private readonly Stack<RtfTextParagraphFormatting> _paragraphFormattingStack;

		// List of colors
		public readonly Dictionary<int, RtfColorTableElement> ColorTable;

		// List of fonts
		public readonly Dictionary<int, RtfFontTableElement> FontTable;

		internal RtfModel()
		{
			ColorTable = new Dictionary<int, RtfColorTableElement>();
			FontTable = new Dictionary<int, RtfFontTableElement>();

			// Goes from leaf to root
			_textFormattingStack = new Stack<RtfTextFormatting>();
			// A base entry is pushed so Peek works before any group opens.
			_textFormattingStack.Push(new RtfTextFormatting(this));

			// Goes from leaf to root
			_paragraphFormattingStack = new Stack<RtfTextParagraphFormatting>();
			_paragraphFormattingStack.Push(new RtfTextParagraphFormatting(this));

			// Last node in RTF file
			_root = new RtfTextParagraph(this, CurrentParagraphFormatting);

			// Default destination is root
			_destination = new RtfTextParagraph(this, CurrentParagraphFormatting);
			// The destination hangs under the root, so text put there reaches GetHtml.
			_root.AddNode(_destination);
		}

		internal void PutText(string text, bool isHtmlTag)
		{
			// Line endings are stripped first, so text made only of line breaks adds nothing.
			text = RtfInterpreter.RemoveLineEndings(text);

			// We don't want to put empty strings
			if (text.Length == 0) return;

			// HTML tags pass through unescaped; plain text has its special characters translated.
			if (!isHtmlTag)
			{
				text = RtfInterpreter.TranslateSpecialCharactersForHtml(text);
			}

			if (Destination is RtfTable table)
			{
				// Let the table set its inner destination before the lookup below.
				table.DetermineDestination();
			}

			RtfTextParagraph p = Destination.GetLastTextParagraph();
			if (p == null) return;

			// Let's try to append text to same paragraph and avoid repeating tags and instances
			RtfText t = p.LastTextNode;

			// With the same formatting as the last run, extend that run instead of adding a new
			// node.
			if (t != null && t.Formatting.Equals(CurrentTextFormatting))
			{
				t.AppendText(text);
				return;
			}

			if (Destination is RtfHyperlinkField && t != null && t.ToString() == string.Empty) //#webextensions hyperlink goes like { } {text} so there will we empty node
			{
				p.RemoveAt(p.Count - 1);
			}

			RtfText n = new RtfText(text, this, CurrentTextFormatting);
			p.AddNode(n);
		}

		/// <summary>
		/// Goes through all groups and build HTML string.
		/// </summary>
		public string GetHtml()
		{
			return _root.GetHtml();
		}

		#region Formattings

		/// <summary>
		/// Clones keep changes made inside a group from leaking out; each call needs a matching
		/// LeaveSubGroup.
		/// </summary>
		internal void GoToSubGroup()
		{
			// Create new formatting, but have same content/color tables
			_textFormattingStack.Push((RtfTextFormatting) CurrentTextFormatting.Clone());
			_paragraphFormattingStack.Push((RtfTextParagraphFormatting) CurrentParagraphFormatting.Clone());
		}

		internal void LeaveSubGroup()
		{
			_textFormattingStack.Pop();
			_paragraphFormattingStack.Pop();
		}

		internal RtfTextFormatting CurrentTextFormatting => _textFormattingStack.Peek();

		internal RtfTextParagraphFormatting CurrentParagraphFormatting => _paragraphFormattingStack.Peek();

		public void ResetParagraphFormatting() //#FormatColumns
		{
			// Replaces only the innermost entry; enclosing groups keep their paragraph formatting.
			_paragraphFormattingStack.Pop();
			_paragraphFormattingStack.Push(new RtfTextParagraphFormatting(this));
		}
		#endregion

		public void Optimize()
		{
			_root.Optimize();
		}

		/// <summary>
		/// Set default font will be put on top stack.
		/// </summary>
		internal void SetDefaultFont(int n)
		{
			_defaultFontId = n;

			// Fresh formatting with just the font type set, e.g. n = 2 passes "f2" and 2.
			RtfTextFormatting tmpFormatting = new RtfTextFormatting(this);
			tmpFormatting.FontType = new RtfFontType("f" + n, n, this);
			_textFormattingStack.Push(tmpFormatting);
		}

		public string GetFontInCss(int fontId)
		{
			if (FontTable.TryGetValue(fontId, out RtfFontTableElement font)) return font.ConvertToInlineCss();

			font = null;

			// An unknown id falls back to the default font; -1 means none was set, giving an empty
			// string.
			if (_defaultFontId != -1 && FontTable.TryGetValue(_defaultFontId, out font)) return font.ConvertToInlineCss();
			return "";
		}

		public string GetColorInCss(int colorId)
		{
			// An index missing from the table yields an empty string, not an exception.
			if (ColorTable.TryGetValue(colorId, out RtfColorTableElement color)) return "color:#" + color.ConvertToInlineCss();

			return "";
		}

		public string GetBackgroundColorInCss(int colorId)
		{
			if (ColorTable.TryGetValue(colorId, out RtfColorTableElement color)) return "background-color:#" + color.ConvertToInlineCss();

			return "";
		}

		// Destination is current node
		public RtfParagraph Destination {
			get { return _destination; }
			set { _destination = value; }
		}

	}
}
