// Stands in for the mail library's Rebex.Mime.Headers.HeaderParser: a cursor over one unfolded
// header value, with the RFC 5322 steps MailAddress, AddrSpec and MailAddressCollection call
// (skipping comments and folding white space, reading words, quoted strings and comments).
using System.Text;
using Rebex.Mime.Util;

namespace Rebex.Mime.Headers
{
	internal class HeaderParser
	{
		readonly string _value;

		public HeaderParser(string value)
		{
			_value = value ?? "";
		}

		public int Position { get; set; }

		public bool EOF
		{
			get { return Position >= _value.Length; }
		}

		public char Current
		{
			get { return _value[Position]; }
		}

		public char ReadChar()
		{
			return _value[Position++];
		}

		/// <summary>Skips white space, comments and any of the given characters.</summary>
		public void SkipCFWS(params char[] alsoSkip)
		{
			while (!EOF)
			{
				char c = Current;
				if (c == '(')
					ReadComment();
				else if (char.IsWhiteSpace(c) || System.Array.IndexOf(alsoSkip, c) >= 0)
					Position++;
				else
					break;
			}
		}

		/// <summary>Reads a comment with its (nested) parentheses.</summary>
		public string ReadComment()
		{
			var sb = new StringBuilder();
			int depth = 0;
			while (!EOF)
			{
				char c = ReadChar();
				if (c == '\\' && !EOF)
				{
					sb.Append(ReadChar());
					continue;
				}
				sb.Append(c);
				if (c == '(')
					depth++;
				else if (c == ')' && --depth <= 0)
					break;
			}
			return sb.ToString();
		}

		/// <summary>Reads a quoted string (without its quotes) or a run of atom characters.</summary>
		public MimeAtom ReadToken()
		{
			if (!EOF && Current == '"')
			{
				Position++;
				var sb = new StringBuilder();
				while (!EOF && Current != '"')
				{
					char c = ReadChar();
					if (c == '\\' && !EOF)
						c = ReadChar();
					sb.Append(c);
				}
				if (!EOF)
					Position++;
				return MimeAtom.Parse(new Atom(sb.ToString(), true));
			}

			int start = Position;
			while (!EOF && (HeaderUtil.IsAtomCharacter(Current) || Current >= 128))
				Position++;
			if (Position == start && !EOF)
				Position++;
			return MimeAtom.Parse(new Atom(_value.Substring(start, Position - start)));
		}
	}
}
