using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// Draws text in which parts enclosed in '*' are highlighted
/// </summary>
internal static class TextDrawing {
	/// <summary>
	/// Puts a backslash before each '*' so that DrawText shows it as a normal character, e.g. "a*b"
	/// becomes "a\*b". Backslashes are escaped the same way.
	/// </summary>
	public static string EscapeText(string text) {
		if (text == null) {
			throw new ArgumentNullException("text");
		}
		StringBuilder sb = new StringBuilder();
		int length = text.Length;
		for (int i = 0; i < length; i++) {
			char ch = text[i];
			if (ch == '*' || ch == '\\') {
				sb.Append('\\');
			}
			sb.Append(ch);
		}
		return sb.ToString();
	}

	/// <summary>
	/// Draws the segments one after another from left to right. Each '*' ends the current segment
	/// and switches between the normal and highlighted colours, e.g. "a *b* c" draws "a ", then "b"
	/// highlighted, then " c". A backslash shows the next character as it is.
	/// </summary>
	public static void DrawText(Graphics graphics, string text, Font font, Rectangle bounds, Color foreColor, Color foreColorHighlighted, Color backColor, Color backColorHighlighted) {
		if (text == null) {
			return;
		}
		StringBuilder segment = new StringBuilder();
		bool highlighted = false;
		int pos = 0;
		int length = text.Length;
		while (pos < length) {
			char ch = text[pos];
			bool flush = false;
			bool toggle = false;
			if (ch == '\\' && pos + 1 < length) {
				pos++;
				// A backslash as the last character is drawn as it is.
				ch = text[pos];
				segment.Append(ch);
			}
			else if (ch == '*') {
				toggle = true;
				flush = true;
			}
			else {
				segment.Append(ch);
			}
			// The last character always flushes, so text that ends without a '*' is still drawn.
			if (pos == length - 1) {
				flush = true;
			}
			pos++;
			if (flush) {
				string part = segment.ToString();
				segment.Length = 0;
				Color fore = highlighted ? foreColorHighlighted : foreColor;
				Color back = highlighted ? backColorHighlighted : backColor;
				TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding;
				Size size = TextRenderer.MeasureText(graphics, part, font, bounds.Size, flags);
				int width = Math.Min(size.Width, bounds.Width);
				TextRenderer.DrawText(graphics, part, font, new Rectangle(bounds.X, bounds.Y, width, size.Height), fore, back, flags);
				// Moves the left edge past the measured width and shrinks what is left. Width can
				// go to zero or below, and later segments are then cut to that width.
				bounds = new Rectangle(bounds.X + size.Width, bounds.Y, bounds.Width - size.Width, bounds.Height);
			}
			if (toggle) {
				highlighted = !highlighted;
			}
		}
	}
}
