/*
 * Builds indented, line-based text in a StringBuilder, keeping the current indentation as a string
 * of spaces. StartElement writes "name<", a newline and deepens the indentation; FinishElement
 * undoes that and writes ">" on its own line, so the two must be called in pairs. The Write
 * methods produce name=value fragments and the WriteLine variants end them with a newline.
 * Collections go either on one line as name=<a, b> or, with an Action per item, as a nested block.
 * ToString returns the text minus one trailing newline.
 */
using System;
using System.Text;

using Rebex.Utils;

namespace Rebex.Net.Tls13.Utils
{
	class ObjectFormatter
	{
		/// <summary>
		/// None has no case in the byte-view Write switch and so reaches its default branch, which
		/// throws ArgumentException.
		/// </summary>
		public enum ArrayMode
		{
			None,
			Length,
			Hex,
			Base64,
			UTF8
		}
		readonly StringBuilder _writer;
		/// <summary>
		/// Two spaces per indentation level; IDENT_SIZE is a const, so its later declaration does
		/// not matter.
		/// </summary>
		static readonly string IDENT_STEP = new string(' ', IDENT_SIZE);
		/// <summary>
		/// Base indentation measured in characters, not levels: the default constructor passes 1,
		/// giving 1 * 2 = 2 spaces, and DecreaseIdent never goes below it.
		/// </summary>
		readonly int _initialIdent;
		string _ident;

		public ObjectFormatter() : this(1) { }

		public ObjectFormatter(int initialIdent)
		{
			if (initialIdent < 0) throw Messages.CreateArgumentOutOfRangeException("initialIdent", initialIdent, "Argument must not be negative number.");
			_writer = new StringBuilder(128);
			_initialIdent = initialIdent * IDENT_SIZE;
			_ident = initialIdent == 0 ? string.Empty : new string(' ', _initialIdent);
		}

		#region Ident management
		public void WriteIdent()
		{
			_writer.Append(_ident);
		}

		public void IncreaseIdent()
		{
			_ident = _ident + IDENT_STEP;
		}

		/// <summary>
		/// A step is removed only while deeper than the base, so an extra FinishElement at base
		/// level leaves the indentation unchanged instead of making Substring fail.
		/// </summary>
		public void DecreaseIdent()
		{
			int currentLength = _ident.Length;
			if (currentLength > _initialIdent)
			{
				_ident = _ident.Substring(0, currentLength - IDENT_SIZE);
			}
		}
		#endregion
		#region Line ending
		public void WriteLine()
		{
			_writer.Append('\n');
		}
		#endregion
		#region Inline write

		/// <summary>
		/// Appends with no indentation, for continuing a line that is already started; null is
		/// shown as {NULL}.
		/// </summary>
		public void WriteInline(object obj)
		{
			if (obj == null)
				_writer.Append(NULL);
			else
				_writer.Append(obj);
		}

		#endregion
		#region Write

		public void Write(object obj)
		{
			WriteIdent();
			WriteInline(obj);
		}

		public void WriteLine(object obj)
		{
			Write(obj);
			WriteLine();
		}
		#endregion
		#region Write name & (array or item)

		public void Write(string name, object obj)
		{
			WriteIdent();
			_writer.Append(name);
			_writer.Append('=');
			_writer.Append(obj == null ? NULL : obj.ToString());
		}

		public void WriteLine(string name, object obj)
		{
			Write(name, obj);
			WriteLine();
		}

		public void Write(string name, ArrayView<byte> view, ArrayMode mode)
		{
			Write(name, view, mode, true);
		}

		/// <summary>
		/// Passing false for ident continues the current line. Length mode prints the count (a
		/// 3-byte view gives byte[3], an empty one byte[0]); Hex uses BitConverter's dash-separated
		/// pairs such as 0A-FF; the content modes print {EMPTY} for an empty view.
		/// </summary>
		public void Write(string name, ArrayView<byte> view, ArrayMode mode, bool ident)
		{
			if (ident)
			{
				WriteIdent();
			}
			_writer.Append(name);
			_writer.Append('=');
			switch (mode)
			{
				case ArrayMode.Length:
					_writer.Append("byte[");
					_writer.Append(view.Count);
					_writer.Append(']');
					break;
				case ArrayMode.Hex:
					_writer.Append(view.IsEmpty ? EMPTY : BitConverter.ToString(view.Array, view.Offset, view.Count));
					break;
				case ArrayMode.Base64:
					_writer.Append(view.IsEmpty ? EMPTY : Convert.ToBase64String(view.Array, view.Offset, view.Count));
					break;
				case ArrayMode.UTF8:
					_writer.Append(view.IsEmpty ? EMPTY : Encoding.UTF8.GetString(view.Array, view.Offset, view.Count));
					break;
				default:
					throw new ArgumentException("mode");
			}
		}

		public void WriteLine(string name, ArrayView<byte> view, ArrayMode mode)
		{
			WriteLine(name, view, mode, true);
		}

		public void WriteLine(string name, ArrayView<byte> view, ArrayMode mode, bool ident)
		{
			Write(name, view, mode, ident);
			WriteLine();
		}
		#endregion
		#region Write collection

		public void WriteLines<T>(string name, System.Collections.Generic.IEnumerable<T> collection)
		{
			WriteLines(name, collection, (item) => item.ToString());
		}
		#endregion
		#region Write collection

		/// <summary>
		/// An empty collection prints name=&lt;&gt; here, whereas the Action overload below prints
		/// {EMPTY}.
		/// </summary>
		public void WriteLines<T>(string name, System.Collections.Generic.IEnumerable<T> collection, Func<T, string> getMessage)
		{
			WriteIdent();
			_writer.Append(name);
			_writer.Append("=<");
			bool firstItem = true;
			foreach (T item in collection)
			{
				if (firstItem)
				{
					firstItem = false;
				}
				else
				{
					_writer.Append(", ");
				}
				_writer.Append(getMessage(item));
			}
			_writer.Append('>');
			_writer.Append('\n');
		}
		#endregion
		/// <summary>
		/// Only the indentation is written before each item; the item delegate must end its own
		/// line, as the WriteVerbose element methods do through FinishElement. Items are indented
		/// one step deeper and the closing bracket goes back to the outer level.
		/// </summary>
		public void WriteLines<T>(string name, System.Collections.Generic.IEnumerable<T> collection, Action<T> formatter)
		{
			WriteIdent();
			_writer.Append(name);
			_writer.Append('=');
			System.Collections.Generic.IEnumerator<T> enumerator = collection.GetEnumerator();
			if (!enumerator.MoveNext())
			{
				_writer.Append(EMPTY);
				_writer.Append('\n');
			}
			else
			{
				_writer.Append('<');
				_writer.Append('\n');
				IncreaseIdent();
				do
				{
					WriteIdent();
					formatter(enumerator.Current);
				}
				while (enumerator.MoveNext());
				DecreaseIdent();
				WriteIdent();
				_writer.Append('>');
				_writer.Append('\n');
			}
		}

		const string NULL = "{NULL}";
		const string EMPTY = "{EMPTY}";
		const int IDENT_SIZE = 2;
		#region Element begin + end
		public void StartInlineElement(string name)
		{
			_writer.Append(name);
			_writer.Append('<');
		}

		public ObjectFormatter FinishInlineElement()
		{
			_writer.Append('>');
			_writer.Append('\n');
			return this;
		}

		public void StartElement(string name)
		{
			_writer.Append(name);
			_writer.Append('<');
			_writer.Append('\n');
			IncreaseIdent();
		}

		public ObjectFormatter FinishElement()
		{
			DecreaseIdent();
			WriteIdent();
			_writer.Append('>');
			_writer.Append('\n');
			return this;
		}
		#endregion

		/// <summary>
		/// Every element ends with a newline, so exactly one trailing newline is dropped to avoid a
		/// blank last line in the log.
		/// </summary>
		public override string ToString()
		{
			int realLength = _writer.Length;
			if (realLength > 0 && _writer[realLength - 1] == '\n')
			{
				return _writer.ToString(0, realLength - 1);
			}
			return _writer.ToString();
		}
	}
}
