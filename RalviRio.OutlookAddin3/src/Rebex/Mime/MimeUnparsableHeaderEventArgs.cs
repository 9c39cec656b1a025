using System;
using System.Runtime.InteropServices;

namespace Rebex.Mime
{
	/// <summary>
	/// EventArgs for the unparsable header event of the Mime* classes.
	/// The event is fired when the class fails to parse a header.
	/// </summary>
	[ComVisible(false)]
	[Serializable]
	public class MimeUnparsableHeaderEventArgs : EventArgs
	{
		readonly string _name;
		readonly string _raw;
		readonly MimeException _error;

		/// <summary>
		/// An unparsable header is not ignored unless a handler opts in.
		/// </summary>
		bool _ignore = false;
		Headers.IHeader _value;

		readonly MimeUnparsableHeaderSeverity _severity;
		readonly MimeUnparsableHeaderStatus _status;

		/// <summary>
		/// Gets the name of the header.
		/// </summary>
		public string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// Gets the raw contents of the header.
		/// </summary>
		public string Raw
		{
			get { return _raw; }
		}

		/// <summary>
		/// Gets the reason why the header was not parsed.
		/// </summary>
		public MimeException Error
		{
			get { return _error; }
		}

		/// <summary>
		/// Gets or sets whether to ignore the error.
		/// </summary>
		public bool Ignore
		{
			get { return _ignore; }
			set { _ignore = value; }
		}

		/// <summary>
		/// Stays null unless a handler calls SetHeaderValue.
		/// </summary>
		internal Headers.IHeader Value
		{
			get { return _value; }
		}

		/// <summary>
		/// Gets the severity of the error.
		/// </summary>
		public MimeUnparsableHeaderSeverity Severity
		{
			get { return _severity; }
		}

		/// <summary>
		/// Gets parsing status of the header at the time the error occurs.
		/// </summary>
		public MimeUnparsableHeaderStatus Status
		{
			get { return _status; }
		}

		/// <summary>
		/// Instructs current message to use specified value for failed header parsing.
		/// Setting the value also sets <see cref="Ignore"/> property to <b>true</b>.
		/// </summary>
		/// <param name="value">Parsed header itself.</param>
		/// <exception cref="System.ArgumentNullException">A <b>value</b> is a null reference.</exception>
		public void SetHeaderValue(Headers.IHeader value)
		{
			if (value == null)
				throw new ArgumentNullException("value");
			// The stored value is what Clone returns, not the object the handler passed in.
			this._value = value.Clone();
			// Supplying a replacement implies ignoring the error, though a handler may still set
			// Ignore back to false afterwards.
			this._ignore = true;
		}

		/// <summary>
		/// Internal, so only the library raises this event with these details.
		/// </summary>
		internal MimeUnparsableHeaderEventArgs(string name, string raw, MimeException error, MimeUnparsableHeaderSeverity severity, MimeUnparsableHeaderStatus status)
		{
			this._name = name;
			this._raw = raw;
			this._error = error;
			this._severity = severity;
			this._status = status;
		}
	}
}
