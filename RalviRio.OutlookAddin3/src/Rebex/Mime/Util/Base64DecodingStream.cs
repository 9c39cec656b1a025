/*
 * Decodes Base64 text written into it and writes the resulting bytes to the inner stream; it is
 * write-only and cannot seek. Write drops whitespace, '=' and any byte outside the Base64
 * alphabet, and collects the rest in a character buffer. Decode turns that buffer into bytes
 * whenever it fills and once more when the stream closes. On closing, the inner stream is closed
 * if this stream owns it and flushed otherwise.
 */
using System;
using System.IO;
using Rebex.IO;

namespace Rebex.Mime.Util
{
	// Decodes a Base64-encoded stream.
	//
	// Write the encoded data to this stream followed by Close(); the decoded data is written to the inner stream.
	//
	internal class Base64DecodingStream : StreamExt
	{
		private readonly Stream _inner;
		private readonly bool _ownsInner;
		/// <summary>
		/// Number of characters held in _buffer and not yet decoded. Decode resets it to 0.
		/// </summary>
		private int _offset;
		/// <summary>
		/// The size is a multiple of 4, so a full buffer decodes with no padding added. Padding is
		/// only needed for the last, partial block on close.
		/// </summary>
		private readonly char[] _buffer = new char[1024];

		public Base64DecodingStream(Stream inner, bool ownsInner)
		{
			if (inner == null)
				throw new ArgumentNullException("inner");

			this._inner = inner;
			this._ownsInner = ownsInner;
		}

		public override void Flush() { }

		public override bool CanRead { get { return false; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return true; } }
		public override long Length { get { throw new NotSupportedException(); } }

		public override long Position
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long v)
		{
			throw new NotSupportedException();
		}

		protected override void OnClosing()
		{
			// Pending characters must reach the inner stream before it is closed or flushed.
			this.Decode();

			// handle inner stream
			if (this._ownsInner)
				this._inner.Close();
			else
				this._inner.Flush();
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			while (count > 0)
			{
				byte b = buffer[offset++];
				count--;

				// Dropping '=' here lets padding that appears mid-stream pass without error.
				// Decode rebuilds whatever padding the final block needs.
				if (IsWhitespace(b) || b == '=')
					continue;

				if (!IsValid(b))
					continue;

				this._buffer[this._offset++] = (char)b;

				if (this._offset >= this._buffer.Length)
					this.Decode();
			}
		}

		private void Decode()
		{
			if (this._offset == 0)
				return;

			// With 6 pending characters, missing = 4 - 2 = 2, so two '=' are appended. With 8
			// pending characters, missing is 4 and nothing is added.
			var missing = 4 - (this._offset % 4);

			if (missing < 4)
			{
				// A lone trailing character (remainder 1) gets an 'M' and then two '=' appended,
				// giving a full 4-character block. Since _offset is at most 1023 here, the padding
				// always fits.
				if (missing == 3)
				{
					this._buffer[this._offset++] = 'M';
					missing = 2;
				}

				for (int i = 0; i < missing; i++)
					this._buffer[this._offset + i] = '=';

				this._offset += missing;
			}

			byte[] arr;

			try
			{
				arr = Convert.FromBase64CharArray(this._buffer, 0, this._offset);
			}
			catch (FormatException e)
			{
				// A FormatException from malformed input is rethrown as a MimeException with
				// parser-error status.
				throw new MimeException("Base64 decoding error.", MimeExceptionStatus.MessageParserError, e);
			}

			this._inner.Write(arr, 0, arr.Length);
			this._offset = 0;
		}

		// whitespaces allowed in Base64 encoding
		private static bool IsWhitespace(byte c)
		{
			return
				c == ' ' ||	// SP
				c == '!' ||
				c == '\t' ||    // HT
				c == '\r' ||    // CR
				c == '\n';	// LF
		}

		// Base64 character alphabet
		private static bool IsValid(byte c)
		{
			// "+" and "/"
			if (c == '+' || c == '/')
				return true;

			// "a"-"z"
			if ((byte)'a' <= c && c <= (byte)'z')
				return true;

			// "A"-"Z"
			if ((byte)'A' <= c && c <= (byte)'Z')
				return true;

			// "0"-"9"
			if ((byte)'0' <= c && c <= (byte)'9')
				return true;

			return false;
		}
	}
}
