/*
 * Holds a MIME message's header block as raw text lines, and reads, edits and removes fields by
 * name over those lines. Read stops at the first empty line, so only the header part of a stream
 * or string is kept. Each lookup finds the first line that starts with the field name and a colon,
 * ignoring case, and extends it over the following lines that begin with a space or tab. The
 * indexer and GetHeaderField build on that lookup, and the typed X-RalviRio properties add
 * decoding and checks on top of the indexer, logging parse errors and returning null. ToString
 * rejoins the current lines, and the fallback hash is taken from that text, so any edit changes
 * it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using RalviRio.Common.Mail;
using RalviRio.Common.IO;
using RalviRio.Common.Security;
using RalviRio.Common.Text;
using RalviRio.Core;

namespace RalviRio.Common.Mime
{
	internal sealed class Header
	{
		/// <summary>
		/// Each entry is one physical header line as read, without its line break; a folded field
		/// takes its first line plus the continuation lines after it that begin with a space or
		/// tab.
		/// </summary>
		private List<string> _lines = new List<string>();

		public static readonly string RalviRioGatewayMailAttributePrefix;

		private Header()
		{
		}

		public static Header Read(TextReader reader)
		{
			Header header = new Header();
			string line;

			// Reading ends at end of input (null) or at the blank line that separates header from
			// body, so body text is never stored and no stored line read this way is empty.
			while (!string.IsNullOrEmpty(line = reader.ReadLine()))
			{
				header._lines.Add(line);
			}

			return header;
		}

		public static Header Parse(string headerString)
		{
			return Read(new StringReader(headerString));
		}

		public static Header Load(string filename)
		{
			using (Stream stream = FileHelper.OpenReadShared(filename))
			{
				// The outer using disposes the shared-read stream once the header has been read
				// into memory.
				return Load(stream);
			}
		}

		public static Header Load(Stream stream)
		{
			return Read(new StreamReader(stream, EncodingHelper.HeaderEncoding));
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			foreach (string line in _lines)
			{
				sb.AppendLine(line);
			}

			return sb.ToString();
		}

		private string GetHeaderField(string name)
		{
			// Unlike the indexer, this joins continuation lines with no separator, keeping their
			// own leading whitespace, and is used only by the FastDisp properties.
			int lastLine;
			int firstLine = IndexOf(name, out lastLine);
			if (firstLine == -1)
			{
				return null;
			}

			// Skipping name.Length + 1 characters drops the name and the colon; for "Subject:  Hi
			// " this gives "Hi".
			string value = this._lines[firstLine].Substring(name.Length + 1).TrimStart(new char[] { ' ', '\t' }).TrimEnd(new char[] { ' ', '\t' });
			for (int i = firstLine + 1; i <= lastLine; i++)
			{
				value += this._lines[i].TrimEnd(new char[] { ' ', '\t' });
			}

			return value;
		}

		public string this[string name]
		{
			get
			{
				int lastLine;
				int firstLine = IndexOf(name, out lastLine);
				if (firstLine == -1)
				{
					return null;
				}

				string value = this._lines[firstLine].Substring(name.Length + 1).TrimStart(new char[] { ' ', '\t' }).TrimEnd(new char[] { ' ', '\t' });
				for (int i = firstLine + 1; i <= lastLine; i++)
				{
					// Each continuation is prefixed with a tab while keeping its own leading
					// whitespace, so a line "\tmore" adds "\t\tmore".
					value += "\t" + this._lines[i].TrimEnd(new char[] { ' ', '\t' });
				}

				return value;
			}
			set
			{
				int lastLine;
				int firstLine = IndexOf(name, out lastLine);
				// Only the first occurrence of a repeated field is removed and replaced in place;
				// later duplicates stay.
				if (firstLine != -1)
				{
					for (int i = lastLine; i >= firstLine; i--)
					{
						this._lines.RemoveAt(i);
					}
				}
				else
				{
					// A new field is appended at the end of the header.
					firstLine = this._lines.Count;
				}

				// A null or empty value removes the field without adding it back.
				if (string.IsNullOrEmpty(value))
				{
					return;
				}

				string[] valueLines = MimeText.SplitIntoLines(value);
				this._lines.Insert(firstLine, name + ": " + valueLines[0].TrimEnd(new char[] { ' ', '\t' }));
				int insertIndex = firstLine + 1;
				for (int j = 1; j < valueLines.Length; j++)
				{
					string valueLine = (valueLines[j]).TrimEnd(new char[] { ' ', '\t' });
					// Empty value lines are dropped because an empty line would end the header
					// when it is read back.
					if (valueLine.Length == 0)
					{
						continue;
					}

					// Continuation lines must begin with whitespace, or IndexOf and GetNames would
					// read them as new fields.
					if (valueLine[0] != '\t' && valueLine[0] != ' ')
					{
						valueLine = "\t" + valueLine;
					}

					this._lines.Insert(insertIndex++, valueLine);
				}
			}
		}

		private int IndexOf(string name, out int last)
		{
			last = -1;
			for (int i = 0; i < this._lines.Count; i++)
			{
				// The colon must follow the name directly, so asking for "To" does not match a
				// "To-Extra:" line.
				if (this._lines[i].StartsWith(name + ":", StringComparison.OrdinalIgnoreCase))
				{
					last = i;
					// Extends the range over the continuation lines; it reads the first character
					// of the next line, so stored lines are expected to be non-empty.
					while (last < this._lines.Count - 1 && (this._lines[last + 1][0] == ' ' || this._lines[last + 1][0] == '\t'))
					{
						last++;
					}

					return i;
				}
			}

			return -1;
		}

		public string[] GetNames()
		{
			List<string> names = new List<string>();
			for (int i = 0; i < _lines.Count; i++)
			{
				string currentLine = _lines[i];
				// Continuation lines and empty lines are skipped; names come back in header order,
				// with duplicates kept.
				if (currentLine == string.Empty || currentLine[0] == ' ' || currentLine[0] == '\t')
				{
					continue;
				}

				int separatorIndex = currentLine.IndexOf(':');
				// Lines with no colon, or with the colon as first character, give no name.
				if (separatorIndex == -1 || separatorIndex < 1)
				{
					continue;
				}

				names.Add(currentLine.Substring(0, separatorIndex).Trim());
			}

			return names.ToArray();
		}

		public void RemoveXRalviRioHeaders()
		{
			// Walks backwards so that removing a line does not shift the lines still to be
			// checked. Lines that start with the prefix are removed together with the
			// continuation lines of those fields.
			for (int i = this._lines.Count - 1; i >= 0; i--)
			{
				if (this._lines[i].StartsWith("X-RalviRio-", StringComparison.OrdinalIgnoreCase))
				{
					while (i + 1 < this._lines.Count && (this._lines[i + 1][0] == ' ' || this._lines[i + 1][0] == '\t'))
					{
						this._lines.RemoveAt(i + 1);
					}

					this._lines.RemoveAt(i);
				}
			}
		}

		public string XRalviRioFolder
		{
			get
			{
				try
				{
					// The value is taken as ASCII text carrying UTF-7, then decoded as MIME; for
					// example "+AOQ-" becomes "ä".
					string enc = this["X-RalviRio-Folder"];
					if (enc == null)
					{
						return null;
					}

					return DecodeMimeHeader(Encoding.UTF7.GetString(Encoding.ASCII.GetBytes(enc)));
				}
				catch (Exception ex)
				{
					DebugLog.WriteException("Error while parsing message header field 'X-RalviRio-Folder'", ex);
					return null;
				}
			}
		}

		public string XRalviRioMessageID
		{
			get
			{
				try
				{
					string enc = this["X-RalviRio-MessageID"];
					if (enc == null)
					{
						return null;
					}

					string id = HeaderDecoding.NormalizeMessageID(enc);
					// Any exception thrown while normalizing or checking the ID is caught below,
					// and the property returns null.
					HeaderDecoding.CheckRalviRioMessageID(id);

					return id;
				}
				catch (Exception ex)
				{
					DebugLog.WriteException("Error while parsing message header field 'X-RalviRio-MessageID'", ex);
					return null;
				}
			}
		}

		/// <summary>
		/// Only lowercase hex digits are listed, so a hash written in uppercase is rejected.
		/// </summary>
		private static readonly char[] hashDigits = "0123456789abcdef".ToCharArray();

		public string XRalviRioHeaderHash
		{
			get
			{
				try
				{
					string hash = DecodeMimeHeader(this["X-RalviRio-HeaderHash"]);
					// Accepts exactly 40 hex characters, the length of a hex-written SHA-1 value.
					if (hash == null || hash.Length != 40)
					{
						return null;
					}

					for (int i = 0; i < 40; i++)
					{
						if (Array.IndexOf(hashDigits, hash[i]) == -1)
						{
							return null;
						}
					}

					return hash;
				}
				catch (Exception ex)
				{
					DebugLog.WriteException("Error while parsing message header field 'X-RalviRio-HeaderHash'", ex);
					return null;
				}
			}
		}

		public DateTime? XRalviRioDate
		{
			get
			{
				try
				{
					string valueString = this["X-RalviRio-Date"];
					return (valueString != null) ? (DateTime?)RfcDateParser.ParseLocalTime(valueString) : (DateTime?)null;
				}
				catch (Exception ex)
				{
					DebugLog.WriteException("Error while parsing message header field 'X-RalviRio-Date'", ex);
					return null;
				}
			}
		}

		public DateTime? XRalviRioArcDate
		{
			get
			{
				try
				{
					string valueString = this["X-RalviRio-ArcDate"];
					return (valueString != null) ? (DateTime?)RfcDateParser.ParseLocalTime(valueString) : (DateTime?)null;
				}
				catch (Exception ex)
				{
					DebugLog.WriteException("Error while parsing message header field 'X-RalviRio-ArcDate'", ex);
					return null;
				}
			}
		}

		public MessageFlags? XRalviRioFlags
		{
			get
			{
				try
				{
					string valueString = this["X-RalviRio-Flags"];
					// A value that is not a whole number makes Convert throw, which is logged and
					// gives null.
					return (valueString != null) ? (MessageFlags?)Convert.ToInt32(valueString) : (MessageFlags?)null;
				}
				catch (Exception ex)
				{
					DebugLog.WriteException("Error while parsing message header field 'X-RalviRio-Flags'", ex);
					return null;
				}
			}
		}

		public string XRalviRioGatewaySmtpFrom
		{
			get
			{
				string s = this[RalviRioGatewayMailAttributePrefix + "SMTP-From"];
				s = (s != null) ? s.Trim().TrimStart('<').TrimEnd('>').Trim() : null;
				return (string.IsNullOrEmpty(s)) ? null : s.ToLowerInvariant();
			}
		}

		public string[] XRalviRioGatewaySmtpTo
		{
			get
			{
				string s = this[RalviRioGatewayMailAttributePrefix + "SMTP-To"];
				s = (s != null) ? s.Trim().TrimStart('<').TrimEnd('>').Trim() : null;
				if (string.IsNullOrEmpty(s))
				{
					return null;
				}

				// Splits only on the exact pair comma and space, so a comma with no space after it
				// stays inside one entry; empty entries are dropped, and null is returned if none
				// remain.
				string[] ss = s.Split(new[] { ", " }, StringSplitOptions.RemoveEmptyEntries)
					.Select(delegate(string t)
				{
					return t.Trim().ToLowerInvariant();
				})
					.Where(delegate(string t)
				{
					return !string.IsNullOrEmpty(t);
				})
					.ToArray();

				return (ss.Length != 0) ? ss : null;
			}
		}

		public string XRalviRioGatewayPop3Recipient
		{
			get
			{
				// Unlike the SMTP properties, a value that trims to empty is returned as an empty
				// string, not null.
				return this[RalviRioGatewayMailAttributePrefix + "POP3-Recipient"]?.Trim().ToLowerInvariant();
			}
		}

		public string NormalizedMessageID
		{
			get
			{
				string messageId = this["Message-Id"];
				if (!string.IsNullOrEmpty(messageId))
				{
					messageId = HeaderDecoding.NormalizeMessageID(messageId);
				}
				if (!string.IsNullOrEmpty(messageId))
				{
					return messageId;
				}

				// A header with no usable Message-Id gets a made-up ID built from the header hash,
				// so the same header text always gives the same ID.
				return $"<no-message-id-hash-{NormalizedHeaderHash}@local>";
			}
		}

		public string NormalizedHeaderHash
		{
			get
			{
				// The hash covers the current lines as joined by ToString, including any changes
				// made through the setter or RemoveXRalviRioHeaders.
				return Sha1.HashString(ToString());
			}
		}

		public bool IsEncryptedOrSigned
		{
			get
			{
				string s = this[WellKnown.HeaderFieldName.ContentType];
				if (s == null)
				{
					return false;
				}

				s = s.ToLowerInvariant();
				// Matching is done on the lowercased value and needs a semicolon right after the
				// type, so a bare "application/pkcs7-mime" with no parameters is not matched.
				return (s.StartsWith("application/pkcs7-mime;", StringComparison.Ordinal)
						|| s.StartsWith("application/x-pkcs7-mime;", StringComparison.Ordinal)
						|| s.StartsWith("application/ms-tnef;", StringComparison.Ordinal)
						|| s.StartsWith("application/x-ms-tnef;", StringComparison.Ordinal));
			}
		}

		public static string DecodeMimeHeader(string field)
		{
			if (field == null)
			{
				return null;
			}
			try
			{
				field = Rebex.Mime.MimeHeader.DecodeMimeHeader(field);
				if (field == null)
				{
					return null;
				}

				// The first pass only checks for tab, CR or LF, so values without them are
				// returned without building a new string.
				int length = field.Length;
				bool containsFoldingCharacters = false;
				for (int i = 0; i < length; i++)
				{
					switch (field[i])
					{
						case '\t':
						case '\n':
						case '\r':
							containsFoldingCharacters = true;
							break;
					}

					if (containsFoldingCharacters)
					{
						break;
					}
				}

				if (!containsFoldingCharacters)
				{
					return field;
				}

				StringBuilder sb = new StringBuilder();

				for (int i = 0; i < length; i++)
				{
					switch (field[i])
					{
						case '\t':
						case '\n':
						case '\r':
							// Each of these characters becomes one space, so a CRLF pair becomes
							// two spaces.
							sb.Append(' ');
							break;
						default:
							sb.Append(field[i]);
							break;
					}
				}

				return sb.ToString();
			}
			catch (Exception ex)
			{
				DebugLog.WriteException("Could not decode MIME header", ex);
				// If decoding fails, whatever field holds at that point is returned, which is the
				// original input when the Rebex call itself throws.
				return field;
			}
		}

		private static string ExtractEmailAddress(string field)
		{
			if (field == null)
			{
				return null;
			}

			field = field.Trim();
			if (field == string.Empty)
			{
				return null;
			}

			// A value that starts with a quote or angle bracket gives the text up to the matching
			// closer; if there is none, the whole trimmed value is returned.
			char cStart = field[0];
			if (cStart == '\"')
			{
				int i = field.IndexOf('\"', 1);
				return (i == -1) ? field : field.Substring(1, i - 1).Trim();
			}

			if (cStart == '\'')
			{
				int i = field.IndexOf('\'', 1);
				return (i == -1) ? field : field.Substring(1, i - 1).Trim();
			}

			if (cStart == '<')
			{
				int i = field.IndexOf('>', 1);
				return (i == -1) ? field : field.Substring(1, i - 1).Trim();
			}

			int j = field.IndexOfAny(new[] { '<', ',', ';' }, 1);
			return (j == -1) ? field : field.Substring(0, j).Trim();
		}

		public string FastDispSubject
		{
			get
			{
				return DecodeMimeHeader(GetHeaderField(WellKnown.HeaderFieldName.Subject));
			}
		}

		public string FastDispFrom
		{
			get
			{
				return ExtractEmailAddress(DecodeMimeHeader(GetHeaderField(WellKnown.HeaderFieldName.From)));
			}
		}

		public string FastDispTo
		{
			get
			{
				return ExtractEmailAddress(DecodeMimeHeader(GetHeaderField(WellKnown.HeaderFieldName.To)));
			}
		}

		static Header()
		{
			// The prefix is joined with a suffix to build the field names that the Gateway
			// properties read.
			RalviRioGatewayMailAttributePrefix = "X-RalviRioGateway-Mail-Attribute-";
		}
	}
}
