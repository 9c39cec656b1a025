namespace Rebex.Net.Tls13.Compatibility
{
  using Rebex.Utils;
  using System;
  using System.Runtime.Serialization;

  /// <summary>
  /// Raised on the client when the server answers with an older protocol version; it carries what
  /// is needed to restart the handshake at that version.
  /// </summary>
  internal class Tls13DowngradeRequiredException : Tls13Exception
  {
    /// <summary>
    /// Create the version downgrade required exception.
    /// </summary>
    /// <param name="requestedTlsVersion">version of the TLS required</param>
    /// <param name="clientHelloRawData">record, where Client Hello is present in raw form</param>
    /// <param name="serverHelloRecord">record received from the Server, containing Server Hello message</param>
    public Tls13DowngradeRequiredException(
      ProtocolVersion requestedTlsVersion, ArrayView<byte> clientHelloRawData, ArrayView<byte> serverHelloRecord)
      : base("TLS 1.3 - downgrade required.")
    {
      // Both records are required, since a downgraded connection cannot be started without
      // replaying them, so empty views are rejected here rather than later.
      if (clientHelloRawData.IsEmpty)
        throw new ArgumentException("clientHelloRawData");

      if (serverHelloRecord.IsEmpty)
        throw new ArgumentException("serverHelloRecord");

      this.RequestedTlsVersion = requestedTlsVersion;
      // The Server Hello record has already been read from the channel and must be fed to the
      // downgraded connection again.
      this.ReplayReceivedData = serverHelloRecord;
      this.ClientHelloRawData = clientHelloRawData;
    }

    /// <summary>
    /// Serialization constructor.
    /// </summary>
    protected Tls13DowngradeRequiredException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }

    /// <summary>
    /// Returns raw data containing Client Hello message.
    /// </summary>
    public ArrayView<byte> ClientHelloRawData { get; private set; }

    /// <summary>
    /// Exception specific type id
    /// </summary>
    public override Tls13ExceptionType Type
    {
      get { return Tls13ExceptionType.VersionDowngradeRequired; }
    }

    /// <summary>
    /// TLS version required by server.
    /// </summary>
    public ProtocolVersion RequestedTlsVersion { get; private set; }

    /// <summary>
    /// This property returns received data (the Server Hello record) to be replayed
    /// in the downgraded connection.
    /// </summary>
    public ArrayView<byte> ReplayReceivedData { get; private set; }

    /// <summary>
    /// Exception must be always on Client side.
    /// </summary>
    public EndPointRole EndPointRole
    {
      get { return EndPointRole.Client; }
    }
  }
}
