using System;
using System.Text;

namespace RalviRio.Common.Text
{
	/// <summary>
	/// Brings Message-ID values into one form, so the same ID written differently compares equal.
	/// </summary>
	internal static class HeaderDecoding
	{
		/// <summary>
		/// Drops white space and line folding and puts the ID in angle brackets:
		/// " abc@host " gives "&lt;abc@host&gt;". A value that holds nothing gives null.
		/// </summary>
		public static string NormalizeMessageID(string messageId)
		{
			if (messageId == null)
				return null;
			var id = new StringBuilder(messageId.Length + 2);
			foreach (char c in messageId)
			{
				if (!char.IsWhiteSpace(c))
					id.Append(c);
			}
			if (id.Length > 0 && id[0] == '<')
				id.Remove(0, 1);
			if (id.Length > 0 && id[id.Length - 1] == '>')
				id.Remove(id.Length - 1, 1);
			if (id.Length == 0)
				return null;
			return "<" + id + ">";
		}

		/// <summary>
		/// Throws FormatException unless id is a normalized Message-ID with a local part and a domain.
		/// </summary>
		public static void CheckRalviRioMessageID(string id)
		{
			if (id == null || id.Length < 5 || id[0] != '<' || id[id.Length - 1] != '>')
				throw new FormatException("Invalid message ID.");
			int at = id.IndexOf('@');
			if (at <= 1 || at >= id.Length - 2 || id.IndexOf('<', 1) != -1 || id.IndexOf('>') != id.Length - 1)
				throw new FormatException("Invalid message ID.");
		}
	}
}
