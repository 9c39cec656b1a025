/*
 * Client side of a binary RPC protocol carried over a TLS-wrapped TCP connection. The constructor
 * connects and completes the TLS handshake. Each later call writes a one-byte command code and
 * then a request body through a BufferedStream, flushes it, and reads the reply straight from the
 * SslStream. A session ID comes from a login or session-creation call, can be unlocked with
 * UnlockSessionWithMfaCode, and is then passed to each DoFastRpc call. All calls share one stream,
 * so a request and its reply must finish before the next call starts. ClientContext holds a remote
 * SID, an endpoint and an SslStream.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Principal;
using System.Security.Cryptography.X509Certificates;
using RalviRio.Common.Interfaces;
using RalviRio.Common.Types;
using RalviRio.Core;

internal sealed class SecureRpcConnection : IDisposable
{
    private SslStream stream;
    private TcpClient client;
    private readonly string spn;

    /// <summary>
    /// DoFastRpc gzips a request only when its length lies between these bounds, inclusive. That is
    /// 1024 to 104,857,600 bytes, so a 500-byte or a 200 MiB request goes uncompressed.
    /// </summary>
    private const int CompressMinSize = 1024;
    private const int CompressMaxSize = 100 * 1024 * 1024;

    /// <summary>
    /// One-byte command codes, written first on the stream to pick the server operation; values 2,
    /// 5 and 6 are not used by this class.
    /// </summary>
    private const byte CommandDisconnect = 0;
    private const byte CommandNegotiate = 1;
    private const byte CommandFastRpcLogin = 3;
    private const byte CommandFastRpc = 4;
    private const byte CommandCreateAuthenticationSession = 7;
    private const byte CommandGetAuthenticationSessionState = 8;
    private const byte CommandUnlockSession = 9;

    public SecureRpcConnection(string serverName, int port, RemoteCertificateValidationCallback certValidationCallback, bool enableCertificateRevocationCheck)
    {
        // A bracketed IPv6 literal gets an IPv6 socket and anything else gets an IPv4 socket, so a
        // host name is reached only through its IPv4 addresses.
        AddressFamily addressFamily = NetworkAddressHelper.IsIPv6AddressEnclosedWithBrackets(serverName) ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork;
        // Service principal name that DoAuthenticate passes to the Negotiate handshake.
        spn = "HOST/" + serverName;
        client = new TcpClient(addressFamily);
        // Disables Nagle batching so single command bytes and short request frames are sent at
        // once.
        client.NoDelay = true;
        try
        {
            client.Connect(serverName, port);
            // leaveInnerStreamOpen is true, so the socket's network stream is released through
            // client rather than by disposing the SslStream.
            stream = new SslStream(client.GetStream(), true, certValidationCallback);
            stream.AuthenticateAsClient(serverName, null, TlsDefaults.DefaultTlsProtocols, enableCertificateRevocationCheck);
        }
        catch (Exception)
        {
            DisposeHelper.SafeDisposeAndNull(ref stream);
            DisposeHelper.SafeDisposeAndNull(ref client);
            throw;
        }
    }

    public void Dispose()
    {
        if (stream != null)
        {
            try
            {
                // Tells the server the session is ending; any error is ignored so that disposal
                // still releases the stream and socket when the link is already broken.
                stream.WriteByte(CommandDisconnect);
            }
            catch
            {
            }
            DisposeHelper.SafeDisposeAndNull(ref stream);
            DisposeHelper.DisposeAndNull(ref client);
        }
    }

    public void DoAuthenticate()
    {
        // The command byte is sent before the handshake so the server runs Negotiate on the same
        // TLS stream. leaveInnerStreamOpen keeps that stream usable after the using block.
        stream.WriteByte(CommandNegotiate);
        using (NegotiateStream negotiateStream = new NegotiateStream(stream, true))
        {
            DebugLog.Info("Authenticating with SPN: " + spn);
            // Uses the current Windows user's default credentials. Sign protection with
            // Identification level lets the server learn who the caller is without being able to
            // impersonate them.
            negotiateStream.AuthenticateAsClient(CredentialCache.DefaultNetworkCredentials, spn, ProtectionLevel.Sign, TokenImpersonationLevel.Identification);
            DebugLog.Info(
                string.Format("NegotiateStream: ImpLevel={0},", negotiateStream.ImpersonationLevel) +
                string.Format(" Mutual={0},", negotiateStream.IsMutuallyAuthenticated) +
                string.Format(" Auth={0},", negotiateStream.IsAuthenticated) +
                string.Format(" Encrypted={0},", negotiateStream.IsEncrypted) +
                string.Format(" Signed={0}", negotiateStream.IsSigned)
            );
            DebugLog.Info(
                string.Format("NegotiateStream.RemoteIdentity: Auth={0},", negotiateStream.RemoteIdentity.IsAuthenticated) +
                " Type=" + negotiateStream.RemoteIdentity.AuthenticationType +
                ", Name=" + negotiateStream.RemoteIdentity.Name
            );
            // A normal return therefore means the handshake produced an authenticated connection.
            if (!negotiateStream.IsAuthenticated)
            {
                throw new AuthenticationException("Negotiate Authentication failed.");
            }
        }
    }

    /// <summary>
    /// Returns the session ID on success, or null when the server rejected the login without
    /// sending an exception. mfaCodeRequired starts as true and changes only on success, and
    /// userName is replaced by the name the server returns.
    /// </summary>
    public MSBinaryString? DoFastRpcLogin(string clientVersion, ref string userName, string clientCulture, string clientUICulture, string userAgent, string machineName, string trustedDeviceToken, out bool mfaCodeRequired, out string mfaSecret, string password = null)
    {
        mfaCodeRequired = true;
        mfaSecret = null;
        // The request is buffered and sent with one flush, while the reply is read directly from
        // the TLS stream and so never passes through the buffer.
        var s = new BufferedStream(stream);
        var writer = new BinaryWriter(s);
        var reader = new BinaryReader(stream);

        s.WriteByte(CommandFastRpcLogin);
        // The signature and the field order that follows must match what the server parses.
        BinaryStreamHelper.WriteSignature(writer, "FLRQ2");
        BinaryWriteHelper.MSWriteSafeShortString(writer, clientVersion);
        BinaryWriteHelper.MSWriteSafeShortString(writer, userName);
        BinaryWriteHelper.MSWriteSafeShortString(writer, password);
        BinaryWriteHelper.MSWriteString(writer, trustedDeviceToken);
        BinaryWriteHelper.MSWriteSafeShortString(writer, clientCulture);
        BinaryWriteHelper.MSWriteSafeShortString(writer, clientUICulture);
        BinaryWriteHelper.MSWriteSafeShortString(writer, userAgent);
        BinaryWriteHelper.MSWriteSafeShortString(writer, machineName);
        s.Flush();

        var loginResponse = MfaLoginResult.Deserialize(reader);

        if (loginResponse.LoginSucceeded)
        {
            userName = loginResponse.UserName;
            mfaCodeRequired = loginResponse.MfaCodeRequired;
            mfaSecret = loginResponse.MFASecret;
            return loginResponse.SessionID;
        }
        else if (loginResponse.LoginException != null)
        {
            throw loginResponse.LoginException;
        }
        else
        {
            return null;
        }
    }

    public bool UnlockSessionWithMfaCode(MSBinaryString sessionID, string mfaCode, bool requestTrustedDeviceToken, out string trustedDeviceToken)
    {
        var s = new BufferedStream(stream);
        var writer = new BinaryWriter(s);
        var reader = new BinaryReader(stream);

        // The reply holds an exception flag, then a result flag and a trusted device token string.
        s.WriteByte(CommandUnlockSession);

        BinaryStreamHelper.WriteSignature(writer, "MFA1");
        BinaryWriteHelper.MSWriteBinaryString(writer, sessionID);
        BinaryWriteHelper.MSWriteString(writer, mfaCode);
        writer.Write(requestTrustedDeviceToken);
        s.Flush();

        // True means a serialized ServerException follows instead of a result, and it is rethrown
        // here.
        var responseHasException = reader.ReadBoolean();
        if (responseHasException)
        {
            var exc = ServerException.Deserialize(reader);
            throw exc;
        }

        var result = reader.ReadBoolean();
        trustedDeviceToken = BinaryReadHelper.MSReadString(reader);
        return result;
    }

    /// <summary>
    /// Sends the client details as a ClientInfo record. The server's login exception is thrown only
    /// when no session was created; otherwise the record is returned and userName is updated from
    /// it.
    /// </summary>
    public AuthenticationSession DoCreateAuthenticationSession(string clientVersion, ref string userName, string clientCulture,
        string clientUICulture, string userAgent, string machineName, ClientType sessionContext)
    {
        var s = new BufferedStream(stream);
        var writer = new BinaryWriter(s);
        var reader = new BinaryReader(stream);

        s.WriteByte(CommandCreateAuthenticationSession);
        var request = new ClientInfo
        {
            ClientCulture = clientCulture,
            ClientUICulture = clientUICulture,
            ClientVersion = clientVersion,
            MachineName = machineName,
            UserAgent = userAgent,
            Username = userName,
            SessionContext = sessionContext
        };
        request.Serialize(writer);
        s.Flush();

        var result = AuthenticationSession.Deserialize(reader);
        if (!result.SessionCreated && result.LoginException != null)
        {
            throw result.LoginException;
        }

        userName = result.Username;
        return result;
    }

    public SessionStateRecord DoGetAuthenticationSessionState(MSBinaryString sessionId)
    {
        var s = new BufferedStream(stream);
        var writer = new BinaryWriter(s);
        var reader = new BinaryReader(stream);

        s.WriteByte(CommandGetAuthenticationSessionState);
        // The request carries only the session ID after the command byte.
        BinaryWriteHelper.MSWriteBinaryString(writer, sessionId);
        s.Flush();

        var result = SessionStateRecord.Deserialize(reader);
        return result;
    }

    /// <summary>
    /// Request frame: command byte, FREQ2, app version, session ID, method name, the uncompressed
    /// request length, a compression flag, then the body. The reply is copied into responseStream,
    /// or an exception is thrown.
    /// </summary>
    public void DoFastRpc(MSBinaryString sessionID, string method, Stream requestStream, Stream responseStream)
    {
        var s = new BufferedStream(stream);
        var writer = new BinaryWriter(s);
        var reader = new BinaryReader(stream);

        s.WriteByte(CommandFastRpc);

        BinaryStreamHelper.WriteSignature(writer, "FREQ2");
        BinaryWriteHelper.MSWriteSafeShortString(writer, MSEnv.AppVersion);
        BinaryWriteHelper.MSWriteBinaryString(writer, sessionID);
        BinaryWriteHelper.MSWriteString(writer, method);

        // This is always the uncompressed size, even when the body is gzipped.
        writer.Write(requestStream.Length);

        bool doCompression = requestStream.Length >= CompressMinSize && requestStream.Length <= CompressMaxSize;
        writer.Write(doCompression ? ProtocolConstants.InvokeCompressionGzip : ProtocolConstants.InvokeCompressionNone);

        // Rewinds so the whole request is sent, wherever the caller left the position.
        requestStream.Seek(0, SeekOrigin.Begin);

        if (doCompression)
        {
            // leaveOpen is true, so disposing the GZipStream writes the gzip trailer into s
            // without closing the connection; that is why the using block ends before s.Flush.
            using (var gZipStream = new GZipStream(s, CompressionMode.Compress, true))
            {
                StreamUtil.CopyToEnd(requestStream, gZipStream);
            }
        }
        else
        {
            StreamUtil.CopyToEnd(requestStream, s);
        }

        s.Flush();

        // Reply header: FRES2, the server version, then a one-byte status. Only OK carries a
        // length, a compression flag and a body.
        BinaryStreamHelper.RequireSignature(reader, "FRES2");
        string serverVersion = BinaryReadHelper.MSReadSafeShortString(reader);
        RpcStatusCode resultCode = (RpcStatusCode)reader.ReadByte();

        switch (resultCode)
        {
        case RpcStatusCode.ErrorSessionNotFound:
            throw new ServerLoginFailedException();

        case RpcStatusCode.ErrorVersionIncompatible:
            throw new System.Exception(
                string.Format("The version of the client ({0}) is incompatible with the version of the server ({1}).",
                    MSEnv.AppVersion, serverVersion));

        case RpcStatusCode.OK:
            long responseLength = reader.ReadInt64();
            byte isCompressed = reader.ReadByte();
            // Flags above gzip are unknown and rejected.
            if (isCompressed > ProtocolConstants.InvokeCompressionGzip)
            {
                throw new NotSupportedException();
            }
            else if (isCompressed == ProtocolConstants.InvokeCompressionGzip)
            {
                using (var gZipStream = new GZipStream(stream, CompressionMode.Decompress, true))
                {
                    // The decompressed byte count must equal the announced length; for example, an
                    // announced 5000 bytes with 4990 decompressed raises IOException.
                    if (StreamUtil.CopyToEnd(gZipStream, responseStream) != responseLength)
                    {
                        throw new IOException("Invalid number of bytes copied.");
                    }
                }
            }
            else
            {
                // Copies exactly responseLength bytes from the TLS stream into responseStream.
                StreamUtil.Copy(stream, responseStream, responseLength);
            }
            break;
        default:
            throw new IOException("Invalid response code received from server.");
        }
    }
}

internal sealed class ClientContext
{
    internal byte[] __CommandBuffer = new byte[1];
    private string sid;
    private System.Net.IPEndPoint remoteEndPoint;
    internal SslStream __SslStream;

    public string RemoteIdentitySid
    {
        get { return sid; }
        set { sid = value; }
    }

    public System.Net.IPEndPoint RemoteEndPoint
    {
        get { return remoteEndPoint; }
        set { remoteEndPoint = value; }
    }
}
