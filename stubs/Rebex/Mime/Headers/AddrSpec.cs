// Stands in for the mail library's Rebex.Mime.Headers.AddrSpec: the local-part@domain of an
// address (RFC 5322 addr-spec), optionally in angle brackets, as MailAddress parses and writes it.
using System.IO;
using System.Text;

namespace Rebex.Mime.Headers
{
	internal sealed class AddrSpec
	{
		public static readonly AddrSpec Empty = new AddrSpec(null, null);

		public AddrSpec(string localPart, string domain)
		{
			LocalPart = localPart;
			Domain = domain;
		}

		public string LocalPart { get; }

		public string Domain { get; }

		public bool IsEmpty
		{
			get { return string.IsNullOrEmpty(LocalPart) && string.IsNullOrEmpty(Domain); }
		}

		public override string ToString()
		{
			if (Domain == null)
				return LocalPart ?? "";
			return LocalPart + "@" + Domain;
		}

		public void Encode(TextWriter writer, bool brackets)
		{
			if (brackets)
				writer.Write('<');
			writer.Write(ToString());
			if (brackets)
				writer.Write('>');
		}

		/// <summary>
		/// Reads an addr-spec, or "&lt;addr-spec&gt;" with its brackets; null when no address
		/// characters are there.
		/// </summary>
		public static AddrSpec Parse(HeaderParser reader)
		{
			reader.SkipCFWS();
			int start = reader.Position;
			bool bracketed = !reader.EOF && reader.Current == '<';
			if (bracketed)
				reader.ReadChar();

			string local = ReadPart(reader, true);
			reader.SkipCFWS();
			if (!bracketed && !reader.EOF && reader.Current == ':')
			{
				// "group: addr-spec": the group name is passed over.
				reader.ReadChar();
				local = ReadPart(reader, true);
				reader.SkipCFWS();
			}

			string domain = null;
			if (!reader.EOF && reader.Current == '@')
			{
				reader.ReadChar();
				domain = ReadPart(reader, false);
			}

			if (bracketed)
			{
				while (!reader.EOF && reader.ReadChar() != '>')
				{
				}
			}
			// Only white space is passed over here: a comment after the address is left for
			// MailAddress, which takes it as the display name.
			while (!reader.EOF && char.IsWhiteSpace(reader.Current))
				reader.ReadChar();

			if (local.Length == 0 && domain == null)
			{
				// A character that can start no address is passed over, so callers that loop
				// until the end always move on.
				if (reader.Position == start && !reader.EOF)
					reader.ReadChar();
				return null;
			}
			return new AddrSpec(local, domain);
		}

		static string ReadPart(HeaderParser reader, bool local)
		{
			var sb = new StringBuilder();
			reader.SkipCFWS();
			while (!reader.EOF)
			{
				char c = reader.Current;
				if (c == '"' && local)
				{
					sb.Append(reader.ReadToken().Value);
				}
				else if (c == '[' && !local)
				{
					while (!reader.EOF)
					{
						char d = reader.ReadChar();
						sb.Append(d);
						if (d == ']')
							break;
					}
				}
				else if (c == '.' || Util.HeaderUtil.IsAtomCharacter(c) || c >= 128)
				{
					sb.Append(reader.ReadChar());
				}
				else
				{
					break;
				}
			}
			return sb.ToString();
		}
	}
}
