using System;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// The exception that is thrown when there is a problem parsing a distinguished name in a string format specified in rfc1779 or rfc2253.
	/// </summary>
	internal class DnParserException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DnParserException"/> class.
		/// </summary>
		/// <param name="message">A message that describes the error.</param>
		public DnParserException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DnParserException"/> class.
		/// </summary>
		/// <param name="message">A message that describes the error.</param>
		/// <param name="inner">The exception that is the cause of the current exception, or a <b>null</b> reference (<b>Nothing</b> in Visual
		/// Basic) if no inner exception is specified.</param>
		public DnParserException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
