// Stands in for the mail library's Rebex.Mime.Headers.ContentType, ContentDisposition,
// ContentTransferEncoding, MessageId, Unstructured and MimeParameterList: the parsed header values
// MimeEntity hands out, over MimeKit's parsed forms.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Rebex.Mime.Headers
{
	/// <summary>
	/// These classes wrap parsed header values for MimeEntity. ContentType and ContentDisposition
	/// copy MimeKit's parameters into a case-insensitive name-to-value map when they are built, so
	/// later changes to the MimeKit value do not reach them. ContentTransferEncoding maps the
	/// header token to an enum value, taking 7bit when the token is absent. MessageId reads and
	/// writes one id in angle brackets.
	/// </summary>
	[ComVisible(false)]
	public class ContentType
	{
		readonly MimeKit.ContentType _value;

		internal ContentType(MimeKit.ContentType value)
		{
			_value = value;
			foreach (var parameter in value.Parameters)
				Parameters.Set(parameter.Name, parameter.Value);
		}

		/// <summary>type/subtype.</summary>
		public string MediaType
		{
			get { return _value.MimeType; }
		}

		public string Boundary
		{
			get { return _value.Boundary; }
		}

		public string CharSet
		{
			get { return _value.Charset; }
		}

		public MimeParameterCollection Parameters { get; } = new MimeParameterCollection();

		public override string ToString()
		{
			return _value.ToString();
		}
	}

	[ComVisible(false)]
	public class ContentDisposition
	{
		internal ContentDisposition(MimeKit.ContentDisposition value)
		{
			Disposition = value.Disposition;
			foreach (var parameter in value.Parameters)
				Parameters.Set(parameter.Name, parameter.Value);
		}

		/// <summary>"inline", "attachment" or another disposition type.</summary>
		public string Disposition { get; }

		public bool Inline
		{
			get { return string.Equals(Disposition, "inline", StringComparison.OrdinalIgnoreCase); }
		}

		public MimeParameterCollection Parameters { get; } = new MimeParameterCollection();
	}

	[ComVisible(false)]
	public class ContentTransferEncoding
	{
		internal ContentTransferEncoding(string value)
		{
			switch ((value ?? "7bit").Trim().ToLowerInvariant())
			{
				case "7bit": Encoding = TransferEncoding.SevenBit; break;
				case "8bit": Encoding = TransferEncoding.EightBit; break;
				case "binary": Encoding = TransferEncoding.Binary; break;
				case "quoted-printable": Encoding = TransferEncoding.QuotedPrintable; break;
				case "base64": Encoding = TransferEncoding.Base64; break;
				default: Encoding = TransferEncoding.Unknown; break;
			}
		}

		public TransferEncoding Encoding { get; }
	}

	[ComVisible(false)]
	public class MessageId : IHeader
	{
		readonly string _id;

		internal MessageId(string id)
		{
			_id = id;
		}

		public IHeader Clone()
		{
			return new MessageId(_id);
		}

		public void Encode(TextWriter writer)
		{
			writer.Write(ToString());
		}

		/// <summary>The id in angle brackets, as it stands in a header.</summary>
		public override string ToString()
		{
			return "<" + _id + ">";
		}

		/// <summary>
		/// Reads one "&lt;id&gt;", or a bare id up to white space, ',' or ';' unless
		/// <paramref name="requireBrackets"/> is set; null when there is none.
		/// </summary>
		internal static IHeader Parse(HeaderParser reader, bool requireBrackets)
		{
			reader.SkipCFWS();
			if (reader.EOF)
				return null;

			var sb = new StringBuilder();
			if (reader.Current == '<')
			{
				reader.ReadChar();
				while (!reader.EOF && reader.Current != '>')
					sb.Append(reader.ReadChar());
				if (!reader.EOF)
					reader.ReadChar();
			}
			else
			{
				while (!reader.EOF && !char.IsWhiteSpace(reader.Current) && reader.Current != ',' && reader.Current != ';')
					sb.Append(reader.ReadChar());
				if (requireBrackets)
					return null;
			}
			string id = sb.ToString().Trim();
			return id.Length == 0 ? null : new MessageId(id);
		}
	}

	[ComVisible(false)]
	public class Unstructured
	{
		internal Unstructured(string value)
		{
			Value = value;
		}

		/// <summary>The decoded text.</summary>
		public string Value { get; }

		public override string ToString()
		{
			return Value;
		}
	}

	[Serializable]
	[ComVisible(false)]
	public class MimeParameterList
	{
		readonly Dictionary<string, string> _values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>The value of the named parameter, or null.</summary>
		public string this[string name]
		{
			get
			{
				string value;
				return _values.TryGetValue(name, out value) ? value : null;
			}
		}

		internal void Set(string name, string value)
		{
			_values[name] = value;
		}
	}
}
