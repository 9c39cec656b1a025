/*
 * Parses address header text into Rebex mail address objects. Both methods build their parser
 * through CreateHeaderParser and return null, via the as cast, when the parse yields another type.
 */
using System;
using System.IO;
using System.Text;
using Rebex.Mime.Headers;
using System.Runtime.InteropServices;

namespace RalviRio.Common.Mime
{
	[ComVisible(false)]
	public static class _DiRebexHeaderParser
	{
		public static MailAddressCollection ParseMailAddressCollection(string val)
		{
			return MailAddressCollection.ParseAddress(CreateHeaderParser(val)) as MailAddressCollection;
		}

		public static MailAddress ParseMailAddress(string val)
		{
			return MailAddress.Parse(CreateHeaderParser(val)) as MailAddress;
		}

		private static HeaderParser CreateHeaderParser(string val)
		{
			var valStrB = new StringBuilder();
			var reader = new StringReader(val);

			string line;
			while ((line = reader.ReadLine()) != null)
			{
				// Lines are joined by single spaces after tabs become spaces and edge spaces are
				// trimmed, so "a,\r\n\tb" yields "a, b".
				if (valStrB.Length != 0) valStrB.Append(' ');
				valStrB.Append(line.Replace('\t', ' ').Trim(new[] { ' ' }));
			}
			val = valStrB.ToString();
			// Removes the joining space between adjacent encoded words.
			val = val.Replace("?= =?", "?==?");
			return new HeaderParser(val);
		}
	}
}
