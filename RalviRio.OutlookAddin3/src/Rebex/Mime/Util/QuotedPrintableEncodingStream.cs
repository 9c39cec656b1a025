using System;
using System.IO;
using Rebex.IO;

namespace Rebex.Mime.Util
{
	internal class QuotedPrintableEncodingStream : LineReceiver
	{
		static readonly Byte[] SoftBreak = { (Byte)'=', 0x0D, 0x0A };
		static readonly Byte[] HardBreak = { 0x0D, 0x0A };
		readonly Byte[] _triple = { (Byte)'=', 0, 0 };

		readonly Stream _inner;
		readonly Boolean _binary;

		Int32 _column;

		Boolean _last = false; // marks ending flush

		Boolean _encodeProblematicSequences;


		public QuotedPrintableEncodingStream(Stream inner, Boolean binary, Boolean encodeProblematicSequences)
		{
			_inner = inner;
			_binary = binary;
			_encodeProblematicSequences = encodeProblematicSequences;
		}

		/// <inheritedoc/>
		protected override void OnClosing()
		{
			_last = true;
			base.OnClosing();
			_inner.Close();
		}

		/// <inheritedoc/>
		public override void Flush()
		{
			_inner.Flush();
		}

		/// <inheritedoc/>
		protected override void ProcessLine(Byte[] buffer, Int32 offset, Int32 count, Boolean terminated)
		{
			for (Int32 i = 0; i < count; i++) // bytes read
			{
				Byte b = buffer[offset++];
				Boolean safe = IsSafeLiteral(b);

				if (b == ' ' || b == '\t')
				{
					// whitespace is only encoded when it ends a line
					if ((!terminated && !_last) || i < count - 1)
						safe = true;
				}

				Process(b, safe);
			}

			if (terminated)
			{
				_inner.Write(HardBreak, 0, HardBreak.Length);
				_column = 0;
			}
		}

		public override void Write(Byte[] buffer, Int32 offset, Int32 count)
		{
			// Binary data skips line splitting, so CR and LF are encoded as =0D and =0A and only
			// soft breaks occur.
			if (!_binary) base.Write(buffer, offset, count);
			else
			{
				for (var i = 0; i < count; i++)
				{
					Byte b = buffer[offset++];
					Process(b, IsSafeLiteral(b));
				}
			}
		}

		void Process(Byte b, bool safe)
		{
			if (safe)
			{
				// 75 characters plus the soft-break '=' keep each line at 76 or fewer.
				if (_column >= 75)
				{
					_inner.Write(SoftBreak, 0, SoftBreak.Length);
					_column = 1;
				}
				else _column++;

				// at the start of a line, 'F', '.' and '-' are encoded so that the line
				// cannot be mistaken for "From ", a lone "." or a boundary by mail transports
				if (_encodeProblematicSequences && _column == 1)
				{
					if (b == 0x46 || b == 0x2E || b == 0x2D) // F, ., -
					{
						_triple[1] = FormatHexDigit(b >> 4);
						_triple[2] = FormatHexDigit(b % 0x10);
						_inner.Write(_triple, 0, 3);
						_column += 2;
						return;
					}
				}

				_inner.WriteByte(b);
			}
			else
			{
				// the encoded triple would not fit on the current line
				if (_column >= 73)
				{
					_inner.Write(SoftBreak, 0, SoftBreak.Length);
					_column = 3; // the triple written below
				}
				else _column += 3;

				_triple[1] = FormatHexDigit(b >> 4);
				_triple[2] = FormatHexDigit(b % 0x10);

				_inner.Write(_triple, 0, 3);
			}
		}

		static Boolean IsSafeLiteral(byte c)
		{
			// '=', space, tab, control bytes and bytes above 0x7E are never literal.
			return (0x21 <= c && c <= 0x3C) || (0x3E <= c && c <= 0x7E);
		}

		static Byte FormatHexDigit(Int32 digit)
		{
			// Digits are uppercase, so 0x2E becomes "=2E".
			return (Byte)(digit < 10 ? '0' + digit : 'A' + digit - 10);
		}
	}
}
