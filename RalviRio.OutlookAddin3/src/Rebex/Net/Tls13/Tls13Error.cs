/*
 * Describes a TLS 1.3 failure as an optional alert, an optional exception and a message, plus a
 * flag that tells whether the error has already been propagated. The full constructor replaces
 * null optionals with None and turns the flag on when asked to or when the alert is remote;
 * MarkAsPropagated can turn it on later. Static factories and implicit conversions build the usual
 * fatal alerts, so code can hand an Alert or an Exception wherever a Tls13Error is expected.
 * Equality and hashing cover the flag, the alert, the exception and the message.
 */
using System;
using Rebex.AsyncHelpers;
using Rebex.Net.Tls13.AlertProtocol;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13
{
  using Alert = Rebex.Net.Tls13.AlertProtocol.Alert;

	internal class Tls13Error : IEquatable<Tls13Error>
	{
    /// <summary>
    /// The only state that can change after construction; Equals and GetHashCode both read it, so
    /// their results change once it is switched on.
    /// </summary>
    private readonly OnOffSwitch _isErrorPropagated;

    /// <summary>
    /// Goes through the (alert, exception) constructor to the full one, with no exception, an empty
    /// message and the flag set only if the alert is remote.
    /// </summary>
    public Tls13Error(Alert alert)
      : this(alert, Optional<Exception>.None)
    { }

    /// <summary>
    /// Goes through the three-argument constructor, so the flag starts off unless the alert is
    /// remote.
    /// </summary>
    public Tls13Error(Alert alert, string message)
      : this(alert, Optional<Exception>.None, message)
    { }

    public Tls13Error(Alert alert, Optional<Exception> exception, string message)
      : this(alert, exception, message, false)
    { }

    public Tls13Error(Alert alert, Optional<Exception> exception)
      : this(alert, exception, false)
    { }

    public Tls13Error(Optional<Alert> alert, Optional<Exception> exception, string message, bool isErrorPropagated)
    {
      // Null optionals become None, so the Match calls in this class never run on a null
      // reference.
      alert = alert ?? Optional.None<Alert>();
      exception = exception ?? Optional.None<Exception>();

      _isErrorPropagated = new OnOffSwitch();
      // An alert whose IsRemote returns true marks the error as propagated from the start, even
      // when isErrorPropagated is false.
      if (isErrorPropagated || alert.Match(usedAlert => usedAlert.IsRemote(), () => false))
      {
        _isErrorPropagated.On();
      }

      Alert = alert;
      Exception = exception;
      // A null message becomes the empty string, so ToString, Equals and GetHashCode always work
      // on a non-null string.
      Message = message ?? string.Empty;
    }

    public Tls13Error(Optional<Alert> alert, Optional<Exception> exception, bool isErrorPropagated)
      : this(alert, exception, string.Empty, isErrorPropagated)
    { }


    public bool IsErrorPropagated
    {
      get { return _isErrorPropagated.IsOn; }
    }

    public Optional<Alert> Alert { get; private set; }
    public Optional<Exception> Exception { get; private set; }
    public string Message { get; private set; }

    public bool Equals(Tls13Error other)
    {
      if (other == null) { return false; }
      if (ReferenceEquals(this, other)) { return true; }
      return IsErrorPropagated == other.IsErrorPropagated
             && Equals(Alert, other.Alert)
             && Equals(Exception, other.Exception)
             && Equals(Message, other.Message);
    }

    /// <summary>
    /// Hands back the result of OnOffSwitch.On unchanged; this class never turns the flag off
    /// again.
    /// </summary>
    public bool MarkAsPropagated()
    {
      return _isErrorPropagated.On();
    }

    public override bool Equals(object obj)
    {
      if (obj == null) { return false; }
      if (ReferenceEquals(this, obj)) { return true; }
      // The exact-type check means an instance of a derived type never equals a plain Tls13Error,
      // even with identical fields.
      return obj.GetType() == GetType() && Equals((Tls13Error)obj);
    }

    /// <summary>
    /// The hash folds each field in as hash = hash * 397 XOR fieldHash, wrapping on overflow
    /// because of unchecked; with the flag on (bool hash 1), the first step gives 397 XOR the
    /// alert's hash.
    /// </summary>
    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = IsErrorPropagated.GetHashCode();
        hashCode = (hashCode * 397) ^ (Alert != null ? Alert.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (Exception != null ? Exception.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (Message != null ? Message.GetHashCode() : 0);
        return hashCode;
      }
    }

    /// <summary>
    /// Shows only the exception's Message, or "&lt;None&gt;" when there is none, and leaves out its
    /// type and stack trace.
    /// </summary>
    public override string ToString()
    {
      return string.Format(
        "Alert: {0}, Exception: {1}, IsErrorPropagated: {2} Message:{3}",
        Alert,
        Exception.Match(exception => exception.Message, () => "<None>"),
        IsErrorPropagated,
        Message);
    }

    public static implicit operator Tls13Error(Alert alert)
    {
      return new Tls13Error(alert);
    }

    /// <summary>
    /// Any exception converted this way becomes a fatal InternalError carrying that exception.
    /// </summary>
    public static implicit operator Tls13Error(Exception exception)
    {
      return new Tls13Error(new Alert(AlertLevel.Fatal, AlertDescription.InternalError), exception);
    }

    /// <summary>
    /// Gives the same result as the implicit Exception conversion, but takes an exception that is
    /// already optional, including None.
    /// </summary>
    public static Tls13Error CreateInternalServerErrorAlert(Optional<Exception> exception)
    {
      return new Tls13Error(new Alert(AlertLevel.Fatal, AlertDescription.InternalError), exception);
    }

    /// <summary>
    /// Each factory without a message, here and below, calls its string overload with an empty
    /// message.
    /// </summary>
    public static Tls13Error CreateIllegalParameterAlert()
    {
      return CreateIllegalParameterAlert(string.Empty);
    }

    public static Tls13Error CreateUnexpectedMessageAlert()
    {
      return CreateUnexpectedMessageAlert(string.Empty);
    }

    public static Tls13Error CreateUnsupportedExtensionAlert()
    {
      return CreateUnsupportedExtensionAlert(string.Empty);
    }

    public static Tls13Error CreateDecryptErrorAlert()
    {
      return CreateDecryptErrorAlert(string.Empty);
    }

    public static Tls13Error CreateDecryptErrorAlert(string errorMessage)
    {
      return new Tls13Error(
        new Alert(AlertLevel.Fatal, AlertDescription.DecryptError),
        Optional<Exception>.None,
        errorMessage);
    }

    public static Tls13Error CreateDecodeErrorAlert()
    {
      return CreateDecodeErrorAlert(string.Empty);
    }

    public static Tls13Error CreateDecodeErrorAlert(string errorMessage)
    {
      return new Tls13Error(
        new Alert(AlertLevel.Fatal, AlertDescription.DecodeError),
        Optional<Exception>.None,
        errorMessage);
    }

    public static Tls13Error CreateBadCertificateAlert()
    {
      return CreateBadCertificateAlert(string.Empty);
    }

    public static Tls13Error CreateBadCertificateAlert(string errorMessage)
    {
      return new Tls13Error(
        new Alert(AlertLevel.Fatal, AlertDescription.BadCertificate),
        Optional<Exception>.None,
        errorMessage);
    }

    public static Tls13Error CreateBadRecordMacAlert(Optional<Exception> ex)
    {
      return new Tls13Error(new Alert(AlertLevel.Fatal, AlertDescription.BadRecordMac), ex);
    }

    public static Tls13Error CreateBadRecordMacAlert()
    {
      return CreateBadRecordMacAlert(Optional<Exception>.None);
    }

    /// <summary>
    /// Covers alert descriptions that have no dedicated factory; the result has no exception and an
    /// empty message.
    /// </summary>
    public static Tls13Error CreateFatalAlert(AlertDescription description)
    {
      return new Tls13Error(new Alert(AlertLevel.Fatal, description), Optional<Exception>.None);
    }

    /// <summary>
    /// Uses the (alert, message) constructor, so the error carries no exception and starts
    /// unpropagated.
    /// </summary>
    public static Tls13Error CreateIllegalParameterAlert(string errorMessage)
    {
      return new Tls13Error(
        new Alert(AlertLevel.Fatal, AlertDescription.IllegalParameter),
        errorMessage);
    }

    internal static Tls13Error CreateUnexpectedMessageAlert(string error)
    {
      return new Tls13Error(
        new Alert(AlertLevel.Fatal, AlertDescription.UnexpectedMessage),
        Optional<Exception>.None,
        error);
    }

    public static Tls13Error CreateUnsupportedExtensionAlert(string message)
    {
      return new Tls13Error(
        new Alert(AlertLevel.Fatal, AlertDescription.UnsupportedExtension),
        Optional<Exception>.None,
        message);
    }

    public static Tls13Error CreateRecordOverflowAlert()
    {
      return CreateRecordOverflowAlert(string.Empty);
    }

    public static Tls13Error CreateRecordOverflowAlert(string errorMessage)
    {
      return new Tls13Error(
        new Alert(AlertLevel.Fatal, AlertDescription.RecordOverflow),
        errorMessage);
    }
  }
}
