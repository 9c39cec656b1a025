using System;
using System.IO;
using Rebex.IO;

namespace Rebex.Mime.Util
{
	/// <summary>
	/// Decodes quoted-printable data line by line and writes the result to an inner stream.
	/// </summary>
	internal class QuotedPrintableDecodingStream : LineReceiver
	{
		readonly Stream _inner;
		readonly bool _ownsInner;

		public QuotedPrintableDecodingStream(Stream inner, bool ownsInner)
		{
			_inner = inner;
			_ownsInner = ownsInner;
		}


		bool _last = false; // marks ending flush

		protected override void OnClosing()
		{
			// Set before base.OnClosing so the final unterminated line it passes on is trimmed
			// like a complete one.
			_last = true;
			base.OnClosing();
			if (_ownsInner) _inner.Close();
			else _inner.Flush();
		}


		public override void Flush()
		{
			_inner.Flush();
		}


		protected override void ProcessLine(byte[] buffer, Int32 offset, Int32 count, Boolean terminated)
		{
			// only complete lines and the last write are trimmed
			if (terminated || _last)
			{
				// skip all trailing whitespace; a trailing '=' is a soft break
				while (count > 0)
				{
					Byte b = buffer[offset + count - 1];
					if (b == 61) // '=' soft break
					{
						count--; // hide the softbreak
						terminated = false;
						break;
					}
					// Only tabs and spaces are trimmed; whitespace before a soft-break '=' is
					// kept.
					if (b != 9 && b != 32) break;
					count--;
				}
			}

			Int32 previous = offset;

			// The bound keeps i + 2 inside the line, so an '=' in the last two bytes is copied
			// literally, as is one not followed by two hex digits.
			for (var i = offset; i < offset + count - 2; i++)
			{
				if (buffer[i] == '=')
				{
					var nibble1 = HeaderUtil.DecodeHexDigit(buffer[i + 1]);
					var nibble2 = HeaderUtil.DecodeHexDigit(buffer[i + 2]);
					if (nibble1 >= 0 && nibble2 >= 0)
					{
						if (i > previous) _inner.Write(buffer, previous, i - previous);
						_inner.WriteByte(unchecked((Byte)(nibble1 * 16 + nibble2)));
						previous = i + 3;
						i += 2;
					}
				}
			}
			_inner.Write(buffer, previous, offset + count - previous);

			if (terminated)
			{
				// Terminated lines are always re-emitted with CRLF.
				_inner.WriteByte(13);
				_inner.WriteByte(10);
			}
		}
	}
}
