// Stands in for the mail library's Rebex.Mime.Headers.Atom and MimeAtom: one word of a header
// phrase as written (Atom) and as read, with its RFC 2047 encoded words decoded by MimeKit
// (MimeAtom).
using System.Text;
using MimeKit.Utils;

namespace Rebex.Mime.Headers
{
	internal sealed class Atom
	{
		public Atom(string text) : this(text, false)
		{
		}

		public Atom(string text, bool quoted)
		{
			Text = text ?? "";
			Quoted = quoted;
		}

		public string Text { get; }

		/// <summary>True for a word read from a quoted string.</summary>
		public bool Quoted { get; }
	}

	internal sealed class MimeAtom
	{
		MimeAtom(string value)
		{
			Value = value;
		}

		public string Value { get; }

		public static MimeAtom Parse(Atom atom)
		{
			string text = atom.Text;
			if (text.IndexOf("=?", System.StringComparison.Ordinal) >= 0)
				text = Rfc2047.DecodePhrase(Encoding.UTF8.GetBytes(text));
			return new MimeAtom(text);
		}

		public override string ToString()
		{
			return Value;
		}
	}
}
