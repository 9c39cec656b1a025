// Stands in for the mail library's Rebex.Mime.Headers.Phrase: the display name of an address,
// built word by word while parsing and written back (encoded where needed) by HeaderEncoder.
using System.IO;
using System.Text;

namespace Rebex.Mime.Headers
{
	internal sealed class Phrase
	{
		readonly StringBuilder _text = new StringBuilder();

		public Phrase()
		{
		}

		public Phrase(string text)
		{
			_text.Append(text);
		}

		public int Length
		{
			get { return _text.Length; }
		}

		/// <summary>Appends a word, after a space when <paramref name="space"/> is set and the phrase is not empty.</summary>
		public void Add(MimeAtom word, bool space)
		{
			if (space && _text.Length > 0)
				_text.Append(' ');
			_text.Append(word.Value);
		}

		public void Encode(TextWriter writer, bool structured)
		{
			HeaderEncoder.Encode(writer, _text.ToString(), !structured, false, 76);
		}

		public override string ToString()
		{
			return _text.ToString();
		}
	}
}
