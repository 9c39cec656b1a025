// Stands in for the mail library's Rebex.Mime.Util.HeaderUtil: the character classes, quoting,
// charset and encoded-word helpers that HeaderEncoder, MailAddress, the header parser and the
// common MIME code call. Decoding of RFC 2047 words is handed on to MimeKit.
using System;
using System.Text;
using MimeKit.Utils;

namespace Rebex.Mime.Util
{
	internal static class HeaderUtil
	{
		const string AtomSpecials = "!#$%&'*+-/=?^_`{|}~";

		/// <summary>RFC 5322 atext: letters, digits and !#$%&amp;'*+-/=?^_`{|}~.</summary>
		public static bool IsAtomCharacter(char c)
		{
			return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') ||
				AtomSpecials.IndexOf(c) >= 0;
		}

		/// <summary>A character that starts a word of a phrase: an atom character or a quote.</summary>
		public static bool IsTokenCharacter(char c)
		{
			return IsAtomCharacter(c) || c == '"';
		}

		/// <summary>Puts the value between the given marks, escaping the marks and backslashes inside.</summary>
		public static string QuoteString(string value, char open, char close)
		{
			var sb = new StringBuilder(value.Length + 2);
			sb.Append(open);
			foreach (char c in value)
			{
				if (c == '\\' || c == open || c == close)
					sb.Append('\\');
				sb.Append(c);
			}
			sb.Append(close);
			return sb.ToString();
		}

		/// <summary>
		/// Picks the charset for an encoded word: the preferred one when it can hold the text
		/// unchanged, else UTF-8; returns the text's bytes in that charset.
		/// </summary>
		public static Encoding SelectEncoding(Encoding preferred, Encoding fallback, string value, out byte[] bytes)
		{
			foreach (var encoding in new[] { preferred, fallback })
			{
				if (encoding == null)
					continue;
				var strict = Encoding.GetEncoding(encoding.CodePage, EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback);
				try
				{
					bytes = strict.GetBytes(value);
					return encoding;
				}
				catch (EncoderFallbackException)
				{
				}
			}
			bytes = Encoding.UTF8.GetBytes(value);
			return Encoding.UTF8;
		}

		/// <summary>The "Q" encoding of RFC 2047 (space as '_', other specials as =XX).</summary>
		public static string QuotedPrintableEncode(byte[] buffer, int offset, int count)
		{
			var sb = new StringBuilder(count * 3);
			for (int i = offset; i < offset + count; i++)
			{
				byte b = buffer[i];
				if (b == ' ')
					sb.Append('_');
				else if (b > 32 && b < 127 && b != '=' && b != '?' && b != '_' && b != '"' && IsAtomCharacter((char)b))
					sb.Append((char)b);
				else
					sb.Append('=').Append(b.ToString("X2"));
			}
			return sb.ToString();
		}

		/// <summary>
		/// Rejects text that cannot stand in a header: line breaks and other control characters,
		/// and non-ASCII characters unless <paramref name="allowNonAscii"/> is set.
		/// </summary>
		public static void CheckHeaderText(string text, string paramName, bool allowNonAscii)
		{
			foreach (char c in text)
			{
				if ((c < 32 && c != '\t') || c == 127 || (!allowNonAscii && c > 127))
					throw new ArgumentException("The text contains a character that cannot stand in a header.", paramName);
			}
		}

		/// <summary>The value of a hexadecimal digit (either case), or -1 for any other byte.</summary>
		public static int DecodeHexDigit(byte c)
		{
			if (c >= '0' && c <= '9')
				return c - '0';
			if (c >= 'A' && c <= 'F')
				return c - 'A' + 10;
			if (c >= 'a' && c <= 'f')
				return c - 'a' + 10;
			return -1;
		}

		/// <summary>The encoding of a charset name, or null when the name is unknown.</summary>
		public static Encoding GetEncoding(string charset)
		{
			if (charset == null)
				return null;
			try
			{
				return Encoding.GetEncoding(charset.Trim().Trim('"'));
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>Decodes the RFC 2047 encoded words in a header value.</summary>
		public static string DecodeMimeHeader(string value)
		{
			if (value == null)
				return null;
			return Rfc2047.DecodeText(Encoding.UTF8.GetBytes(value));
		}
	}
}
