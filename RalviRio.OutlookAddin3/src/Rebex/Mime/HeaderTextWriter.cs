using System.IO;
using System.Globalization;
using System.Text;

namespace Rebex.Mime
{
	internal class HeaderTextWriter : TextWriter
	{
		#region Private Fields

		private readonly Stream _inner;
		private int _column;
		private char _foldingChar;
		private StringBuilder _spaces;
		private readonly Encoding _defaultEncoding;

		#endregion

		#region Constructors

		/// <summary>
		/// Default initializer.
		/// </summary>
		public HeaderTextWriter(Stream inner, Encoding defaultEncoding)
			: base(CultureInfo.InvariantCulture)
		{
			_inner = inner;
			_defaultEncoding = defaultEncoding;
			_spaces = new StringBuilder();
		}

		#endregion

		#region Properties

		public override Encoding Encoding
		{
			get
			{
				// Reports EncodingTools.Default, the encoding WriteRaw uses for bytes, not the
				// DefaultEncoding passed in.
				return EncodingTools.Default;
			}
		}

		/// <summary>
		/// Gets the default encoding.
		/// </summary>
		/// <value>The default encoding.</value>
		public Encoding DefaultEncoding
		{
			get { return _defaultEncoding; }
		}

		/// <summary>
		/// Gets the column.
		/// </summary>
		/// <value>The column.</value>
		public int Column
		{
			get
			{
				// Pending spaces count as already written, so the width check includes them.
				return _column + _spaces.Length;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance can fold.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance can fold; otherwise, <c>false</c>.
		/// </value>
		public bool CanFold
		{
			get
			{
				return _spaces.Length > 0;
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Writes the folding space.
		/// </summary>
		/// <param name="c">The c.</param>
		/// <param name="foldingChar">The folding char.</param>
		public void WriteFoldingSpace(char c, char foldingChar)
		{
			if (c == ' ' || c == '\t')
			{
				// Only the first space of a run picks the folding character.
				if (_spaces.Length == 0)
				{
					_foldingChar = foldingChar;
				}

				_spaces.Append(c);
				return;
			}

			Write(c);
		}

		public override void Write(char c)
		{
			Write(c.ToString());
		}

		public override void Write(string val)
		{
			if (val.Length == 0)
			{
				return;
			}

			// Folds when pending spaces plus the text would pass column 94. For example, column 90
			// plus a 5-char word gives 95, so the line breaks at the pending spaces. With no
			// pending spaces Fold does nothing and the text runs past the width.
			if (Column + val.Length > 94)
			{
				Fold();
			}
			else
			{
				WriteSpaces();
			}

			WriteRaw(val);
		}

		private void WriteRaw(string val)
		{
			byte[] bytes = EncodingTools.Default.GetBytes(val);
			foreach (byte c in bytes)
			{
				// A CR in the input is dropped and every LF is written as CRLF, so a bare LF or an
				// existing CRLF both come out as one CRLF.
				if (c == '\r')
					continue;
				if (c == '\n')
				{
					// -1 here, so the increment below leaves the column at 0 after the LF.
					_column = -1;
					_inner.WriteByte((byte)'\r');
				}

				_column++;

				_inner.WriteByte(c);
			}
		}

		private void WriteSpaces()
		{
			if (_spaces.Length > 0)
			{
				WriteRaw(_spaces.ToString());
				_spaces.Length = 0;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Spaces still held back would otherwise never reach the stream.
				WriteSpaces();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Forces the fold.
		/// </summary>
		/// <param name="c">The c.</param>
		public void ForceFold(char c)
		{
			if (c == ' ' || c == '\t')
			{
				if (CanFold)
				{
					Fold();
				}
				else
				{
					// With no held-back space to break at, the break and the character are written
					// directly.
					Write("\r\n" + c);
				}
				return;
			}

			Write(c);
		}

		/// <summary>
		/// Folds this instance.
		/// </summary>
		public void Fold()
		{
			if (_spaces.Length <= 0)
			{
				return;
			}

			// Need to replace the first character
			_spaces[0] = _foldingChar;

			// Fold
			_inner.WriteByte((byte)'\r');
			_inner.WriteByte((byte)'\n');
			// Reset before WriteSpaces so the folded spaces count toward the new line.
			_column = 0;
			WriteSpaces();
		}

		#endregion
	}
}
