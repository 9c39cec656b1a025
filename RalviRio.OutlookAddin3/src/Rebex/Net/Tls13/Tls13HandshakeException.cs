/*
 * Exception for failures during the TLS 1.3 handshake. Each constructor passes its arguments
 * unchanged to Tls13Exception, and since Type is not overridden, it reports Unspecified.
 */
using System;
using System.Runtime.Serialization;
using Rebex.Net.Tls13.AlertProtocol;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13
{
  using Alert = Rebex.Net.Tls13.AlertProtocol.Alert;

	internal class Tls13HandshakeException : Tls13Exception
	{
    /// <summary>
    /// Chains to the base's parameterless constructor, which gives an empty message, no inner
    /// exception and no alert.
    /// </summary>
    public Tls13HandshakeException()
    { }

    public Tls13HandshakeException(Optional<Alert> alert)
      : base(alert)
    { }

    public Tls13HandshakeException(string message)
      : base(message)
    { }

    public Tls13HandshakeException(string message, Optional<Alert> alert)
      : base(message, alert)
    { }

    public Tls13HandshakeException(string message, Exception innerException, Optional<Alert> alert)
      : base(message, innerException, alert)
    { }

    public Tls13HandshakeException(string message, Exception innerException)
      : base(message, innerException)
    { }

    protected Tls13HandshakeException(SerializationInfo info, StreamingContext context) : base(info, context)
    { }
  }
}
