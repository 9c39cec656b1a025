/*
 * Base exception for TLS 1.3 failures, which may carry a TLS 1.3 alert. The full constructor keeps
 * that alert as Tls13Alert and also copies its level and description, cast to bytes, into the
 * inherited Alert property as a Rebex.Net.Alert, or null when there is no alert. Subclasses
 * override Type to report their kind, and the static helpers create or wrap a generic
 * unexpected-error exception.
 */
using System;
using System.Runtime.Serialization;
using Rebex.Net.Tls13.AlertProtocol;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13
{
  using Alert = Rebex.Net.Tls13.AlertProtocol.Alert;

  /// <summary>
  /// The generic exception that is thrown if an error occured (specific exceptions provide more details about the issue).
  /// </summary>
	internal class Tls13Exception : TlsException
	{
    public Tls13Exception()
      : this(Optional<Alert>.None)
    { }

    public Tls13Exception(Optional<Alert> alert)
      : this(string.Empty, null, alert)
    { }

    public Tls13Exception(string message)
      : this(message, Optional<Alert>.None)
    { }

    public Tls13Exception(string message, Optional<Alert> alert)
      : this(message, null, alert)
    { }

    public Tls13Exception(string message, Exception innerException)
      : this(message, innerException, Optional<Alert>.None)
    { }

    public Tls13Exception(string message, Exception innerException, Optional<Alert> alert)
      : base(message, innerException)
    {
      // A null optional is treated as no alert.
      Tls13Alert = alert ?? Optional<Alert>.None;
      Alert = Tls13Alert.Match(
        tls13Alert => new Rebex.Net.Alert((byte)tls13Alert.AlertLevel, (byte)tls13Alert.AlertDescription),
        () => null);
    }

    protected Tls13Exception(SerializationInfo info, StreamingContext context) : base(info, context)
    { }

    public virtual Tls13ExceptionType Type
    {
      get { return Tls13ExceptionType.Unspecified; }
    }

    public Optional<Alert> Tls13Alert { get; private set; }

    /// <summary>
    /// A null or empty message is replaced with the generic unexpected-error text.
    /// </summary>
    public static Tls13Exception CreateGeneralTls13Exception(string message, Exception currentException)
    {
      return new Tls13Exception(
        string.IsNullOrEmpty(message) ? "TLS 1.3 - Unexpected error. See inner exception for details." : message,
        currentException);
    }

    public static Tls13Exception CreateGeneralTls13Exception(Exception innerException)
    {
      return CreateGeneralTls13Exception("TLS 1.3 - Unexpected error. See inner exception for details.", innerException);
    }

    /// <summary>
    /// An exception that is already a Tls13Exception is returned as is, keeping its subtype, Type
    /// and alert; anything else, including null, gets wrapped with the generic message.
    /// </summary>
    public static Tls13Exception WrapAsTls13Exception(Exception innerException)
    {
      return innerException as Tls13Exception ??
        new Tls13Exception("TLS 1.3 - Unexpected error. See inner exception for details.", innerException);
    }
  }
}
