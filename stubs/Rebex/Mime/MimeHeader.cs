// Stands in for the mail library's Rebex.Mime.MimeHeader and MimeHeaderCollection: one header
// field (name, raw value, decoded value) and the header block of a MimeEntity, over MimeKit's
// header list.
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MimeKit;
using Rebex.Mime.Headers;
using Rebex.Mime.Util;

namespace Rebex.Mime
{
	[ComVisible(false)]
	public class MimeHeader
	{
		readonly Header _header;

		internal MimeHeader(Header header)
		{
			_header = header;
		}

		public string Name
		{
			get { return _header.Field; }
		}

		/// <summary>The value as it stands in the message, unfolded, encoded words kept.</summary>
		public string Raw
		{
			get { return Unfold(_header.RawValue); }
		}

		/// <summary>The value with its encoded words decoded, as unstructured text.</summary>
		public object Value
		{
			get { return new Unstructured(_header.Value); }
		}

		/// <summary>Decodes the RFC 2047 encoded words in a header value.</summary>
		public static string DecodeMimeHeader(string value)
		{
			return HeaderUtil.DecodeMimeHeader(value);
		}

		static string Unfold(byte[] raw)
		{
			string text = EncodingTools.Default.GetString(raw);
			return text.Replace("\r", "").Replace("\n", "").Trim();
		}
	}

	[ComVisible(false)]
	public class MimeHeaderCollection : IEnumerable
	{
		readonly HeaderList _headers;

		internal MimeHeaderCollection(HeaderList headers)
		{
			_headers = headers;
		}

		/// <summary>The first header of that name, or null.</summary>
		public MimeHeader this[string name]
		{
			get
			{
				int index = _headers.IndexOf(name);
				return index < 0 ? null : new MimeHeader(_headers[index]);
			}
		}

		/// <summary>The raw value of the first header of that name, or null.</summary>
		public string GetRaw(string name)
		{
			MimeHeader header = this[name];
			return header == null ? null : header.Raw;
		}

		public IEnumerator GetEnumerator()
		{
			var list = new List<MimeHeader>();
			foreach (Header header in _headers)
				list.Add(new MimeHeader(header));
			return list.GetEnumerator();
		}
	}
}
