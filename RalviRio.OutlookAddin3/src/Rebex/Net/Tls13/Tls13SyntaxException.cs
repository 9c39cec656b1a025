/*
 * Exception for syntax errors in TLS 1.3 data. Every public constructor attaches the same fatal
 * DecodeError alert, taken from a static field, and Type reports SyntaxException, so callers can
 * map it to that alert.
 */
using System;
using System.Runtime.Serialization;
using Rebex.Net.Tls13.AlertProtocol;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13
{
  using Alert = Rebex.Net.Tls13.AlertProtocol.Alert;

  /// <summary>
  /// The syntax exception thrown when a syntax error occured (see <see cref="TlsError.SyntaxException"/> for details).
  /// </summary>
	internal class Tls13SyntaxException : Tls13Exception
	{
    public Tls13SyntaxException()
      : base(createDecodeErrorAlert())
    { }

    public Tls13SyntaxException(string message)
      : base(message, createDecodeErrorAlert())
    { }

    public Tls13SyntaxException(string message, Exception innerException)
      : base(message, innerException, createDecodeErrorAlert())
    { }

    protected Tls13SyntaxException(SerializationInfo info, StreamingContext context) : base(info, context)
    { }

    public override Tls13ExceptionType Type
    {
      get { return Tls13ExceptionType.SyntaxException; }
    }

    /// <summary>
    /// Called from the constructor chaining clauses, which can only call static members; it returns
    /// the shared instance instead of building a new one.
    /// </summary>
    private static Optional<Alert> createDecodeErrorAlert()
    {
      return _decodeAlert;
    }

    /// <summary>
    /// Built once when the type is initialised, then shared by all instances; the Alert converts
    /// implicitly to Optional&lt;Alert&gt;.
    /// </summary>
    private static readonly Optional<Alert> _decodeAlert =
      new Alert(AlertLevel.Fatal, AlertDescription.DecodeError);
  }
}
