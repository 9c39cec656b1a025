/*
 * Exception for semantic errors in TLS 1.3 data. Every public constructor attaches the same fatal
 * IllegalParameter alert, taken from a static field, and Type reports SemanticException, so
 * callers can map it to that alert.
 */
using System;
using System.Runtime.Serialization;
using Rebex.Net.Tls13.AlertProtocol;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13
{
  using Alert = Rebex.Net.Tls13.AlertProtocol.Alert;

  /// <summary>
  /// The semantic exception thrown when a semantic error occured (see <see cref="TlsError.SemanticException"/> for details).
  /// </summary>
	internal class Tls13SemanticException : Tls13Exception
	{
    public Tls13SemanticException()
      : base(createAlert())
    { }

    public Tls13SemanticException(string message)
      : base(message, createAlert())
    { }

    public Tls13SemanticException(string message, Exception innerException)
      : base(message, innerException, createAlert())
    { }

    protected Tls13SemanticException(SerializationInfo info, StreamingContext context) : base(info, context)
    { }

    public override Tls13ExceptionType Type
    {
      get { return Tls13ExceptionType.SemanticException; }
    }

    /// <summary>
    /// Called from the constructor chaining clauses, which can only call static members; it returns
    /// the shared instance instead of building a new one.
    /// </summary>
    private static Optional<Alert> createAlert()
    {
      return illegalParameterAlert;
    }

    /// <summary>
    /// Built once when the type is initialised, then shared by all instances; the Alert converts
    /// implicitly to Optional&lt;Alert&gt;.
    /// </summary>
    private static readonly Optional<Alert> illegalParameterAlert =
      new Alert(AlertLevel.Fatal, AlertDescription.IllegalParameter);
  }
}
