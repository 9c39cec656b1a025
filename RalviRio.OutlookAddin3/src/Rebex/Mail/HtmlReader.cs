/*
 * Splits an HTML string into a flat sequence of text, tag and comment elements without building a
 * tree. Each ReadNext call reads up to the next '<' or '>', skips that delimiter, switches state
 * and wraps the text it read in the matching element class. Whitespace runs become single spaces.
 * Once input is exhausted, each call returns an HtmlElementEnd.
 */
using System;
using System.Text;

namespace Rebex.Mail
{
	internal abstract class HtmlElement
	{
		public abstract HtmlElementType Type { get; }
	}

	internal class HtmlElementEnd : HtmlElement
	{
		public override HtmlElementType Type { get { return HtmlElementType.End; } }
	}

	internal class HtmlElementTag : HtmlElement
	{
		public override HtmlElementType Type { get { return HtmlElementType.Tag; } }

		public string Content { get; private set; }
		public string Name { get; private set; }
		public bool ClosingTag { get; private set; }

		/// <summary>
		/// Slashes and spaces are trimmed from both ends, and the name is cut at the first space.
		/// ClosingTag is true whenever trimming removed anything, so "/p" and "br /" both give
		/// true, while "a href=x" gives name "a" and false.
		/// </summary>
		public HtmlElementTag(string content)
		{
			Content = content.Trim();

			Name = Content.Trim('/').Trim();
			ClosingTag = Content.Length > Name.Length;

			int ix = Name.IndexOf(' ');
			if (ix > 0)
			{
				Name = Name.Substring(0, ix);
			}
		}

		public override string ToString()
		{
			return Content;
		}
	}

	internal class HtmlElementText : HtmlElement
	{
		public override HtmlElementType Type { get { return HtmlElementType.Text; } }

		public string Content { get; private set; }

		public HtmlElementText(string content)
		{
			Content = content;
		}

		public override string ToString()
		{
			return Content;
		}
	}

	internal class HtmlElementComment : HtmlElement
	{
		public override HtmlElementType Type { get { return HtmlElementType.Comment; } }

		public string Content { get; private set; }

		public HtmlElementComment(string content)
		{
			Content = content;
		}

		public override string ToString()
		{
			return Content;
		}
	}

	internal class HtmlReader
	{
		private enum State
		{
			Text,
			Tag
		}

		private string _html;
		private int _index;

		private StringBuilder _builder;

		/// <summary>
		/// The default is Text, so a leading '&lt;' first yields an empty text element.
		/// </summary>
		private State _state;

		private bool IsEnd { get { return _index >= _html.Length; } }

		public HtmlReader(string html)
		{
			_html = html;
			_builder = new StringBuilder(); 
		}

		public HtmlElement ReadNext()
		{
			if (IsEnd)
			{
				return new HtmlElementEnd();
			}

			_builder.Length = 0;
			if (_state == State.Text)
			{
				ReadUntil('<');

				_index += 1;
				_state = State.Tag;

				return new HtmlElementText(_builder.ToString());
			}

			ReadUntil('>');

			var tagContent = _builder.ToString();

			bool isComment = false;

			// Five characters is the shortest complete comment; shorter "!--" content becomes an
			// ordinary tag.
			if (tagContent.Length >= "!----".Length)
			{
				isComment = tagContent.StartsWith("!--", StringComparison.Ordinal);
				if (isComment)
				{
					bool isCommentEnd = tagContent.EndsWith("--", StringComparison.Ordinal);
					// A '>' inside a comment ends the chunk early, so chunks are rejoined with
					// that '>' until the text ends in "--" or input runs out.
					while (!isCommentEnd && !IsEnd)
					{
						_index += 1;
						_builder.Length = 0;

						ReadUntil('>');
						tagContent = tagContent + ">" + _builder.ToString();

						isCommentEnd = tagContent.EndsWith("--", StringComparison.Ordinal);
					}
				}
			}

			// Can step past the end when no '>' was found; IsEnd uses >= so this still reads as
			// the end.
			_index += 1;
			_state = State.Text;

			if (isComment)
			{
				return new HtmlElementComment(tagContent);
			}

			var tag = new HtmlElementTag(tagContent);

			return tag;
		}

		private void ReadUntil(char until)
		{
			bool space = false;

			while (!IsEnd)
			{
				char c = _html[_index];

				if (c == until)
				{
					break;
				}

				_index += 1;

				if (Char.IsWhiteSpace(c))
				{
					if (!space)
					{
						space = true;
						_builder.Append(' ');
					}
				}
				else
				{
					space = false;
					_builder.Append(c);
				}
			}
		}
	}
}
