/*
 * Signals that the receiving side of the channel has closed. No constructor attaches an alert, and
 * Type reports ReceiveChannelClosed so callers can tell this case apart from other TLS 1.3
 * failures.
 */
using System;
using System.Runtime.Serialization;
using Rebex.Net.Tls13.AlertProtocol;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13
{
  using Alert = Rebex.Net.Tls13.AlertProtocol.Alert;

	internal class Tls13ReceiveChannelClosedException : Tls13Exception
  {
    /// <summary>
    /// The default message describes a read that returned zero bytes.
    /// </summary>
    public Tls13ReceiveChannelClosedException()
      : base("Receive channel closed (read 0 bytes).", Optional<Alert>.None)
    { }

    public Tls13ReceiveChannelClosedException(string message)
      : base(message, Optional<Alert>.None)
    { }

    public Tls13ReceiveChannelClosedException(string message, Exception innerException)
      : base(message, innerException, Optional<Alert>.None)
    { }

    protected Tls13ReceiveChannelClosedException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    { }

    public override Tls13ExceptionType Type
    {
      get { return Tls13ExceptionType.ReceiveChannelClosed; }
    }
  }
}
