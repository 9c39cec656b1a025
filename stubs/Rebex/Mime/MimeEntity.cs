// Stands in for the mail library's Rebex.Mime.MimeEntity, with the members the common MIME code
// calls: loading a header block and reading its headers, content type, content id, transfer
// encoding and disposition. The header block is parsed by MimeKit.
using System;
using System.IO;
using System.Runtime.InteropServices;
using MimeKit;
using Rebex.Mime.Headers;

namespace Rebex.Mime
{
	[ComVisible(false)]
	public class MimeEntity
	{
		HeaderList _headers = new HeaderList();

		public MimeOptions Options { get; set; }

		public MimeHeaderCollection Headers
		{
			get { return new MimeHeaderCollection(_headers); }
		}

		/// <summary>Loads the header block at the start of the stream.</summary>
		public void Load(Stream input)
		{
			_headers = HeaderList.Load(ParserOptions.Default, input);
		}

		/// <summary>The Content-Type header, or null when it is missing or cannot be parsed.</summary>
		public Headers.ContentType ContentType
		{
			get
			{
				string value = _headers[HeaderId.ContentType];
				MimeKit.ContentType parsed;
				if (value == null || !MimeKit.ContentType.TryParse(ParserOptions.Default, value, out parsed))
					return null;
				return new Headers.ContentType(parsed);
			}
		}

		/// <summary>The Content-Disposition header, or null when it is missing or cannot be parsed.</summary>
		public Headers.ContentDisposition ContentDisposition
		{
			get
			{
				string value = _headers[HeaderId.ContentDisposition];
				MimeKit.ContentDisposition parsed;
				if (value == null || !MimeKit.ContentDisposition.TryParse(ParserOptions.Default, value, out parsed))
					return null;
				return new Headers.ContentDisposition(parsed);
			}
		}

		/// <summary>The Content-ID header, or null when it is missing.</summary>
		public MessageId ContentId
		{
			get
			{
				string value = _headers[HeaderId.ContentId];
				if (value == null)
					return null;
				foreach (string id in MimeKit.Utils.MimeUtils.EnumerateReferences(value))
					return new MessageId(id);
				return new MessageId(value.Trim().Trim('<', '>'));
			}
		}

		/// <summary>The Content-Transfer-Encoding header; 7bit when it is missing (RFC 2045).</summary>
		public Headers.ContentTransferEncoding ContentTransferEncoding
		{
			get { return new Headers.ContentTransferEncoding(_headers[HeaderId.ContentTransferEncoding]); }
		}
	}
}
