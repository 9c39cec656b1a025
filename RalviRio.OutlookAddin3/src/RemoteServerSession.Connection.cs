/*
 * Runs remote calls against a server over one of two transports: pooled TCP connections, or HTTPS
 * POST requests with their own binary framing. The constructors choose how the session
 * authenticates: Windows, user name and password, or a session ID supplied from outside.
 * Initialize parses the address and creates either the TCP pool or the HTTP connection-group
 * queue. Each call enters Dispatch, which gets a session ID from SessionIDNeeded (logging in when
 * none is cached or the cached one is too old) and sends the call through TcpDispatch or
 * HttpDispatch. If the server reports a failed login, Dispatch retries once with a new login. Both
 * transports retry network failures in 5-second waits until RetryTimeout seconds have passed, and
 * raise OnDisconnected and OnReconnected as they go.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using RalviRio.Common;
using RalviRio.Common.Interfaces;
using RalviRio.Common.Types;
using RalviRio.Core;

internal sealed partial class RemoteServerSession
{
    /// <summary>
    /// Windows-authentication session, allowed only for TCP addresses. Initialize must run first
    /// because it sets protocol, which the check reads. No session ID is held yet, so the first
    /// Dispatch performs the login.
    /// </summary>
    public RemoteServerSession(string hostAndPort, bool useInitialCertificateRevocationCheck, int? maxSessionAge = null, CultureInfo overrideCulture = null)
    {
        Initialize(hostAndPort, useInitialCertificateRevocationCheck, maxSessionAge, overrideCulture);
        if (protocol == ProtocolKind.Https)
            throw new UserErrorException(SR.ServerDoesNotSupportWindowsAuthentication);

        sessionID = null;
        userName = null;
        Password = null;
        Authentication = AuthenticationMode.Windows;
    }

    /// <summary>
    /// User name and password session with no session ID yet, so the first Dispatch logs in. No
    /// keep-alive timer is started here.
    /// </summary>
    public RemoteServerSession(string hostAndPort, string userName, string password, bool useInitialCertificateRevocationCheck, int? maxSessionAge = null, CultureInfo overrideCulture = null)
    {
        Initialize(hostAndPort, useInitialCertificateRevocationCheck, maxSessionAge, overrideCulture);

        sessionID = null;
        this.userName = userName;
        this.Password = password;
        Authentication = AuthenticationMode.Standard;
    }


    /// <summary>
    /// Resumes a session ID the caller already holds. Because the password is also kept,
    /// SessionIDNeeded can replace a rejected or expired ID by logging in again. The keep-alive
    /// timer first fires after 60 s and then every 60 s.
    /// </summary>
    public RemoteServerSession(string hostAndPort, MSBinaryString sessionId, string userName, string password, bool useInitialCertificateRevocationCheck, int? maxSessionAge = null, CultureInfo overrideCulture = null)
    {
        Initialize(hostAndPort, useInitialCertificateRevocationCheck, maxSessionAge, overrideCulture);

        this.sessionID = sessionId;
        this.userName = userName;
        this.Password = password;
        this.Authentication = AuthenticationMode.Standard;

        keepAliveTimer = new Timer(
              new TimerCallback(KeepAliveTimerCallBack),
              null, keepAliveInterval,
              keepAliveInterval);
    }

    /// <summary>
    /// Session that can only use the supplied ID: SessionIDNeeded throws ServerLoginFailedException
    /// whenever a new login would be needed. maxSessionAge is passed as null, so the age check
    /// never forces a new login.
    /// </summary>
    public RemoteServerSession(string hostAndPort, MSBinaryString sessionId, string userName, bool useInitialCertificateRevocationCheck, CultureInfo overrideCulture = null)
    {
        Initialize(hostAndPort, useInitialCertificateRevocationCheck, null, overrideCulture);

        this.sessionID = sessionId;
        this.userName = userName;
        Password = null;
        Authentication = AuthenticationMode.ExternalSessionId;
        keepAliveTimer = new Timer(
              new TimerCallback(KeepAliveTimerCallBack),
              null, keepAliveInterval,
              keepAliveInterval);
    }


    /// <summary>
    /// Fixed by the constructor. Selects what SessionIDNeeded sends on login and whether new TCP
    /// connections run the Windows handshake.
    /// </summary>
    private AuthenticationMode Authentication { get; set; }

    /// <summary>
    /// Shared setup for every constructor. It must run before anything reads protocol, Host, pool
    /// or httpConnectionGroups. Only the container that matches the protocol is created and the
    /// other stays null, which is why Dispose checks both.
    /// </summary>
    private void Initialize(string hostAndPort, bool useInitialCertificateRevocationCheck, int? maxSessionAge = null, CultureInfo overrideCulture = null)
    {
        if (hostAndPort == null)
            throw new ArgumentNullException("hostAndPort");

        this.useInitialCertificateRevocationCheck = useInitialCertificateRevocationCheck;
        this.overrideCulture = overrideCulture;

        this.maxSessionAge = maxSessionAge;

        InternalSetProtocolHostPortInstance(hostAndPort);

        // Only the exact lowercase text "localhost" is mapped to the IPv4 loopback literal; other
        // spellings pass through unchanged.
        if (Host == "localhost")
            Host = "127.0.0.1";

        // A value of 0 puts the retry deadline at the moment a call starts, so a network failure
        // is normally rethrown at once unless the caller raises this value.
        RetryTimeout = 0;
        serverEnvironmentInfo = new ServerEnvironmentInfo();
        // Default product type until AuthenticateAndInitialize replaces the info with the server's
        // own; the HTTPS branch overrides it below.
        serverEnvironmentInfo.ProductType = ProductType.Server;

        if (protocol == ProtocolKind.Tcp)
        {
            pool = new Queue<ServerConnection>();
        }
        else if (protocol == ProtocolKind.Https)
        {
            httpConnectionGroups = new Queue<string>();
            httpUrlAnonymous = hostAndPort.TrimEnd('/') + "/rpc/";
            httpUrlWindowsAuthentication = null;
            serverEnvironmentInfo.ProductType = ProductType.ServiceProviderEdition;
        }
    }

    /// <summary>
    /// The https check ignores case. Those addresses go through Uri, which supplies port 443 when
    /// none is given. Any other address is parsed with the application's default server port in the
    /// legacy host format.
    /// </summary>
    private void InternalSetProtocolHostPortInstance(string hostAndPort)
    {
        OriginalHostAndPort = hostAndPort;
        if (hostAndPort.StartsWith(HttpsProtocolPrefix, StringComparison.OrdinalIgnoreCase))
        {
            protocol = ProtocolKind.Https;
            var uri = new Uri(hostAndPort);
            Host = uri.Host;
            Port = uri.Port;
        }
        else
        {
            protocol = ProtocolKind.Tcp;
            var hap = HostAndPort.Parse(hostAndPort, ApplicationInstance.GetServerDefaultPort(), HostAndPort.HostParseFormat.Legacy);
            Host = hap.Host;
            Port = hap.Port;
        }
    }

    /// <summary>
    /// Stops the keep-alive timer first so no further ticks are scheduled during teardown. It then
    /// closes each idle HTTP connection group at both URLs and disposes the idle TCP connections. A
    /// group or connection checked out at that moment is not in its queue, so it is not closed
    /// here.
    /// </summary>
    public override void Dispose()
    {
        Disposables.SafeDisposeAndNull(ref keepAliveTimer);

        if (httpConnectionGroups != null)
        {
            lock (httpConnectionGroups)
            {
                foreach (var group in httpConnectionGroups)
                {
                    if (httpUrlAnonymous != null)
                        ServicePointManager.FindServicePoint(httpUrlAnonymous, null).CloseConnectionGroup(group);

                    if (httpUrlWindowsAuthentication != null)
                        ServicePointManager.FindServicePoint(httpUrlWindowsAuthentication, null).CloseConnectionGroup(group);
                }
            }
            httpConnectionGroups = null;
            httpUrlAnonymous = null;
            httpUrlWindowsAuthentication = null;
        }

        if (pool != null)
        {
            TcpDisconnectAllInPool();
        }
    }


    public string OriginalHostAndPort { get; private set; }

    public string Host { get; private set; }
    public int Port { get; private set; }
    public string ConnectedTo
    {
        get
        {
            var result = Host;
            if (!String.IsNullOrEmpty(ServerEnvironmentInfo?.CloudInstanceID))
            {
                result += "/" + ServerEnvironmentInfo.CloudInstanceID;
            }
            return result;
        }
    }


    public override string UserName
    {
        get
        {
            return userName;
        }
    }

    /// <summary>
    /// True only in standard mode with a password set. A session resumed or created without a
    /// password reports false.
    /// </summary>
    public override bool LoggedInWithUserNameAndPassword
    {
        get
        {
            return Authentication == AuthenticationMode.Standard && Password != null;
        }
    }

    /// <summary>
    /// Whether a new login can happen without asking the user. This is true for Windows mode or for
    /// standard mode with a password, and never for an externally supplied session ID.
    /// </summary>
    public override bool NonInteractiveLoginPossible
    {
        get
        {
            return Authentication == AuthenticationMode.Windows || (Authentication == AuthenticationMode.Standard && Password != null);
        }
    }

    public override ProductType ProductType
    {
        get
        {
            return serverEnvironmentInfo.ProductType;
        }
    }

    public override ServerEnvironmentInfo ServerEnvironmentInfo
    {
        get
        {
            return serverEnvironmentInfo;
        }
    }

    public RemoteCertificateValidationCallback RemoteCertificateValidationCallback { get; set; }
    public string Password { get; set; }
    public string OverrideClientVersion { get; set; }

    /// <summary>
    /// Administrators get UserRights.All whatever rights are stored for them; other users get their
    /// stored Rights.
    /// </summary>
    public override UserRights UserEffectiveRights
    {
        get
        {
            if (!UserInfo.IsAdmin)
            {
                return UserInfo.Rights;
            }
            else
            {
                return UserRights.All;
            }
        }
    }

    /// <summary>
    /// Seconds to keep retrying after a network failure before the exception is passed to the
    /// caller.
    /// </summary>
    public int RetryTimeout { get; set; }



    /// <summary>
    /// Replaces the default environment info built by Initialize with the server's own. After this,
    /// new TCP connections and HTTPS session creation no longer ask for the initial certificate
    /// revocation check.
    /// </summary>
    public void AuthenticateAndInitialize()
    {
        this.serverEnvironmentInfo = Intf.ServerGetEnvironmentInfo();
        this.useInitialCertificateRevocationCheck = false;
    }


    /// <summary>
    /// Tries with the cached or fresh session ID. On ServerLoginFailedException it forces a new
    /// login and tries exactly once more, and a second failure propagates. In the
    /// external-session-ID mode the forced login itself throws ServerLoginFailedException.
    /// </summary>
    protected override Stream Dispatch(string method, Stream requestStream)
    {
        var sessionID = SessionIDNeeded(false);
        try
        {
            return DispatchInternal(sessionID, method, requestStream);
        }
        catch (ServerLoginFailedException)
        {
            sessionID = SessionIDNeeded(true);
            return DispatchInternal(sessionID, method, requestStream);
        }
    }

    /// <summary>
    /// Buffers the whole response in memory and rewinds it to position 0; the caller owns the
    /// returned stream. On any failure the buffer is disposed before rethrowing. OnReconnected is
    /// raised after every successful call, not only after an outage.
    /// </summary>
    private Stream DispatchInternal(MSBinaryString sessionID, string method, Stream requestStream)
    {
        var responseStream = new MSMemoryStream();
        try
        {
            if (protocol == ProtocolKind.Tcp)
            {
                TcpDispatch(sessionID, method, requestStream, responseStream);
            }
            else
            {
                HttpDispatch(sessionID, method, requestStream, responseStream);
            }
            OnReconnected();

            responseStream.Seek(0, SeekOrigin.Begin);
            return responseStream;
        }
        catch
        {
            Disposables.DisposeAndNull(ref responseStream);
            throw;
        }
    }

    private void TcpDispatch(MSBinaryString sessionID, string method, Stream requestStream, Stream responseStream)
    {
        TcpDispatchInternal((conn) =>
        {
            conn.DoFastRpc(sessionID, method, requestStream, responseStream);
        });
    }

    /// <summary>
    /// Runs one action on a TCP connection, retrying until RetryTimeout runs out. It takes an idle
    /// pooled connection or opens a new one, and only new connections perform the Windows
    /// handshake. The finally block returns the connection to the pool whenever it is still set,
    /// including after success. A SocketException while connecting or an IOException during the
    /// action is retried after a wait until the deadline passes.
    /// </summary>
    private void TcpDispatchInternal(Action<ServerConnection> action)
    {
        DateTime failureTimestamp = DateTime.UtcNow.AddSeconds(RetryTimeout);
        for (; ; )
        {
            ServerConnection conn = null;

            // Acquire a connection from the pool (or create a new one if the pool is empty).

            lock (pool)
            {
                if (pool.Count != 0)
                {
                    conn = pool.Dequeue();
                }
            }

            if (conn == null)
            {
                try
                {
                    conn = new ServerConnection(Host, Port, RemoteCertificateValidationCallback, useInitialCertificateRevocationCheck);
                    if (Authentication == AuthenticationMode.Windows)
                    {
                        conn.DoAuthenticate();
                    }
                }
                catch (SocketException ex)
                {
                    // Retries only while the deadline set on entry has not passed; with
                    // RetryTimeout 0 the first failure is rethrown.
                    if (DateTime.UtcNow > failureTimestamp)
                    {
                        throw;
                    }
                    else
                    {
                        InternalDisconnectedWaitFewSeconds(ex);
                        continue;
                    }
                }
            }

            // Use the connection.
            try
            {
                // Break leaves the loop only after the finally block has put the connection back
                // in the pool.
                action.Invoke(conn);
                break;
            }
            catch (IOException ex)
            {
                // Connection has failed previously -> Dispose of it.
                Disposables.DisposeAndNull(ref conn);

                if (DateTime.UtcNow > failureTimestamp)
                {
                    throw;
                }
                else
                {
                    InternalDisconnectedWaitFewSeconds(ex);
                    continue;
                }
            }
            catch (ServerLoginFailedException)
            {
                // The server answered, so the connection is still usable and the finally block
                // returns it to the pool. The exception goes to Dispatch, which may log in again.
                throw;
            }
            catch (ServerException)
            {
                throw;
            }
            catch
            {
                // For an unexpected failure the connection's state is unknown, so it is disposed
                // and set to null instead of being pooled.
                Disposables.DisposeAndNull(ref conn);
                throw;
            }
            finally
            {
                // Return connection to pool.
                if (conn != null)
                {
                    lock (pool)
                    {
                        pool.Enqueue(conn);
                        conn = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Raises OnDisconnected and then waits 5 s in ten 500 ms steps. TerminateReconnect is checked
    /// at each step, so a cancel takes effect within about 500 ms and rethrows the original
    /// exception with its stack trace preserved.
    /// </summary>
    private void InternalDisconnectedWaitFewSeconds(Exception ex)
    {
        OnDisconnected();

        for (int i = 0; i < 10; i++)
        {
            if (TerminateReconnect)
            {
                Exceptions.PreserveStackTraceBeforeRethrow(ex);
                throw ex;
            }

            Thread.Sleep(500);
        }
    }

    /// <summary>
    /// Disposes every idle pooled connection and ignores errors from each dispose, so one failing
    /// connection does not stop the rest. Connections in use at that moment are not in the queue
    /// and are returned to the pool afterwards.
    /// </summary>
    public void TcpDisconnectAllInPool()
    {
        lock (pool)
        {
            while (pool.Count != 0)
            {
                ServerConnection conn = pool.Dequeue();
                try
                {
                    conn.Dispose();
                }
                catch
                {
                }
            }
        }
    }

    /// <summary>
    /// Reuses an idle group name or creates a new GUID. Requests in different connection groups do
    /// not share keep-alive connections, and each name is held by one request at a time, so the
    /// number of names grows to the highest number of requests made at once.
    /// </summary>
    private string AcquireHttpConnectionGroup()
    {
        lock (httpConnectionGroups)
        {
            if (httpConnectionGroups.Count > 0)
                return httpConnectionGroups.Dequeue();
        }
        return Guid.NewGuid().ToString();
    }

    private void ReleaseHttpConnectionGroup(string group)
    {
        lock (httpConnectionGroups)
        {
            httpConnectionGroups.Enqueue(group);
        }
    }

    /// <summary>
    /// Sends one framed request and returns the checked response body. The request is the signature
    /// "RalviRioRpcOverHttpRequest1" plus the SHA-1 of the body, followed by the body. The response
    /// is any number of intro signature 1 blocks, then intro signature 2, a status byte, the
    /// response signature, a length, a 20-byte SHA-1 and the body. A WebException is retried until
    /// the deadline, except for certificate failures, 401, and 412.
    /// </summary>
    private MSMemoryStream HttpSendInternal(Stream requestBodyStream, bool useWindowsAuthentication)
    {
        DateTime failureTimestamp = DateTime.UtcNow.AddSeconds(RetryTimeout);

        for (; ; )
        {
            try
            {
                // Each attempt rewinds the body, because hashing and any earlier attempt have read
                // it to the end.
                requestBodyStream.Seek(0, SeekOrigin.Begin);
                // SHA-1 gives 20 bytes, the same size as the checksum read from the response.
                var requestBodyChecksum = new SHA1CryptoServiceProvider().ComputeHash(requestBodyStream);

                using (var preBody = new MemoryStream())
                {
                    using (var preBodyWriter = new BinaryWriter(preBody, Encoding.UTF8, true))
                    {
                        preBodyWriter.WriteSignature("RalviRioRpcOverHttpRequest1");
                        preBodyWriter.Write(requestBodyChecksum);
                        preBodyWriter.Flush();
                    }

                    var request = (HttpWebRequest)WebRequest.Create(useWindowsAuthentication ? httpUrlWindowsAuthentication : httpUrlAnonymous);
                    request.RegisterServerCertificateValidationCallback(this.RemoteCertificateValidationCallback);
                    try
                    {
                        var connectionGroup = AcquireHttpConnectionGroup();
                        try
                        {
                            request.ConnectionGroupName = connectionGroup;
                            request.Method = "POST";
                            request.ContentType = "application/octet-stream";
                            // Buffering is turned on for Windows authentication so that the body
                            // can be sent again after the server's authentication challenge.
                            request.AllowWriteStreamBuffering = useWindowsAuthentication;
                            // The length is the header plus the body, matching the two streams
                            // joined below.
                            request.ContentLength = preBody.Length + requestBodyStream.Length;
                            request.UseDefaultCredentials = useWindowsAuthentication;
                            request.PreAuthenticate = false; // Meaning client sends credentials later, when the server requests them
                            request.UnsafeAuthenticatedConnectionSharing = false; // Meaning Windows user identities cannot mix
                            request.Proxy = null;
                            request.Timeout = 100000; // Milliseconds => 100 Seconds
                            request.Headers.Add("X-MS-Client-Version", MSEnv.AppVersion);

                            using (var rs = request.GetRequestStreamWithTimeout())
                            {
                                preBody.Seek(0, SeekOrigin.Begin);
                                requestBodyStream.Seek(0, SeekOrigin.Begin);
                                // Writes the header and then the body into the request stream as
                                // one continuous sequence.
                                new SequentialStream(preBody.Length + requestBodyStream.Length, preBody, requestBodyStream).CopyToEnd(rs);
                            }

                            using (var response = (HttpWebResponse)request.GetResponseWithTimeout())
                            {
                                if (response.ContentType != "application/octet-stream")
                                    throw new IOException("Unexpected HTTP response content type " + response.ContentType);

                                using (var rs = response.GetResponseStream())
                                {
                                    using (var rsReader = new BinaryReader(rs, Encoding.UTF8, true))
                                    {
                                        byte[] intro;
                                        // Reads and discards blocks for as long as they match
                                        // intro signature 1; the first block that does not match
                                        // must be intro signature 2.
                                        do
                                        {
                                            intro = rsReader.ReadBytes(ResponseSignatures.ResponseIntroSignature1.Length);
                                        }
                                        while (CollectionUtil.Compare(intro, ResponseSignatures.ResponseIntroSignature1));

                                        if (!CollectionUtil.Compare(intro, ResponseSignatures.ResponseIntroSignature2))
                                            throw new IOException("Unexpected HTTP response.");

                                        if (rsReader.ReadByte() != (int)RpcOverHttpResponse.StatusCode.Success)
                                            throw new IOException("Internal server error.");

                                        rsReader.RequireSignature("RalviRioRpcOverHttpResponse1");
                                        // The length is only passed to the buffer's constructor;
                                        // the body itself is read until the stream ends and then
                                        // checked against the hash.
                                        long responseBodyLength = rsReader.ReadInt64();
                                        byte[] responseBodyChecksum = rsReader.ReadBytes(20);
                                        var responseBody = new MSMemoryStream(responseBodyLength);
                                        try
                                        {
                                            rs.CopyToEnd(responseBody);
                                            responseBody.Seek(0, SeekOrigin.Begin);
                                            // A mismatch is raised as an IOException, which the
                                            // retry handling does not catch, so it reaches the
                                            // caller.
                                            if (!CollectionUtil.Compare(new SHA1CryptoServiceProvider().ComputeHash(responseBody), responseBodyChecksum))
                                                throw new IOException("SHA1 hash mismatch in data received from server.");
                                            responseBody.Seek(0, SeekOrigin.Begin);
                                            return responseBody;
                                        }
                                        catch
                                        {
                                            Disposables.DisposeAndNull(ref responseBody);
                                            throw;
                                        }
                                    }
                                }
                            }
                        }
                        finally
                        {
                            // The group is released even when the request fails, so its name can
                            // be used by the next request.
                            ReleaseHttpConnectionGroup(connectionGroup);
                        }
                    }
                    finally
                    {
                        request.UnregisterServerCertificateValidationCallback();
                    }
                }
            }
            catch (WebException ex)
            {
                // A certificate rejection shows up here as a WebException. The recorded validation
                // exception is thrown instead and is not retried.
                if (RemoteCertificateValidationUtil.LastCaughtCertificateValidationException != null)
                {
                    throw RemoteCertificateValidationUtil.LastCaughtCertificateValidationException;
                }

                if (ex.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = ex.Response as HttpWebResponse;
                    if (response != null)
                    {
                        // 401 is rethrown without retrying, because sending the same request again
                        // would not change the result.
                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            throw;
                        }
                        else if (response.StatusCode == HttpStatusCode.PreconditionFailed)
                        {
                            string serverVersion = StringUtil.Normalize(response.Headers["X-MS-Server-Version"]);
                            if (serverVersion != null)
                            {
                                throw new Exception("The version of the client (" + MSEnv.AppVersion + ") is incompatible with the version of the server (" + serverVersion + ").");
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }
                }

                // Timeouts, connection failures and any other status are retried after a wait
                // until the deadline passes.
                if (DateTime.UtcNow > failureTimestamp)
                {
                    throw;
                }
                else
                {
                    InternalDisconnectedWaitFewSeconds(ex);
                    continue;
                }
            }
        }
    }

    /// <summary>
    /// Login request: a type byte, "HLRQ1" and six short strings. A null user name selects the
    /// Windows-authentication URL. On success the ref parameter is replaced with the server's user
    /// name and the session ID is returned. A failure carrying an exception throws it, and a
    /// failure without one returns null, which SessionIDNeeded turns into
    /// ServerLoginFailedException.
    /// </summary>
    private MSBinaryString? HttpLogin(ref string userName, string password, string clientCulture, string clientUICulture, string userAgent, string machineName)
    {
        using (var request = new MemoryStream())
        {
            using (var requestWriter = new BinaryWriter(request, Encoding.UTF8, true))
            {
                requestWriter.Write((byte)WebRpcRequestType.Login);
                requestWriter.WriteSignature("HLRQ1");
                requestWriter.MSWriteSafeShortString(userName);
                requestWriter.MSWriteSafeShortString(password);
                requestWriter.MSWriteSafeShortString(clientCulture);
                requestWriter.MSWriteSafeShortString(clientUICulture);
                requestWriter.MSWriteSafeShortString(userAgent);
                requestWriter.MSWriteSafeShortString(machineName);
                requestWriter.Flush();
            }

            using (var response = HttpSendInternal(request, userName == null))
            {
                using (var responseReader = new BinaryReader(response, Encoding.UTF8, true))
                {
                    var loginResponse = LoginResponse.Deserialize(responseReader);
                    if (loginResponse.LoginSucceeded)
                    {
                        userName = loginResponse.UserName;
                        return loginResponse.SessionID;
                    }
                    else if (loginResponse.LoginException != null)
                    {
                        throw loginResponse.LoginException;
                    }
                }
                return null;
            }
        }
    }

    private void HttpDispatch(MSBinaryString sessionID, string method, Stream requestStream, Stream responseStream)
    {
        // Only payloads from 1 KiB to 100 MiB are gzip-compressed. For example, 512 bytes are sent
        // raw and 2 MiB are compressed.
        bool useCompression = requestStream.Length >= 1024 && requestStream.Length <= 100 * 1024 * 1024;

        using (var request = new MSMemoryStream())
        {
            using (var requestWriter = new BinaryWriter(request, Encoding.UTF8, true))
            {
                // Frame: a type byte, "HREQ1", the session ID, the method name and a compression
                // byte, followed by the payload.
                requestWriter.Write((byte)WebRpcRequestType.Fast);
                requestWriter.WriteSignature("HREQ1");
                requestWriter.MSWriteBinaryString(sessionID);
                requestWriter.MSWriteSafeShortString(method);
                requestWriter.Write((byte)(useCompression ? RpcOverHttpNewRequest.CompressionAlgorithm.GZip : RpcOverHttpNewRequest.CompressionAlgorithm.None));
                requestWriter.Flush();
            }

            // The caller's stream is rewound here, so a retry from Dispatch resends the whole
            // payload.
            requestStream.Seek(0, SeekOrigin.Begin);
            if (useCompression)
            {
                // The gzip stream is left open on the request and disposed before sending, which
                // writes its final block without closing the request stream.
                using (var gzip = new GZipStream(request, CompressionMode.Compress, true))
                {
                    requestStream.CopyToEnd(gzip);
                }
            }
            else
            {
                requestStream.CopyToEnd(request);
            }

            using (var response = HttpSendInternal(request, false))
            {
                using (var responseReader = new BinaryReader(response, Encoding.UTF8, true))
                {
                    responseReader.RequireSignature("HRES1");
                    byte responseCode = responseReader.ReadByte();
                    // A rejected session ID surfaces as ServerLoginFailedException, which Dispatch
                    // catches to log in again and retry.
                    if (responseCode == (int)RpcOverHttpNewResponse.ResponseCode.LoginFailed)
                    {
                        throw new ServerLoginFailedException();
                    }
                    else if (responseCode != (int)RpcOverHttpNewResponse.ResponseCode.RpcSuccess)
                    {
                        throw new IOException("Unexpected invoke response code received from server.");
                    }
                    else
                    {
                        // The server tells which compression it applied to its own reply,
                        // whichever choice the request made.
                        byte compressionAlgorithm = responseReader.ReadByte();
                        if (compressionAlgorithm == (int)RpcOverHttpNewResponse.CompressionAlgorithm.GZip)
                        {
                            using (var gzip = new GZipStream(response, CompressionMode.Decompress))
                            {
                                gzip.CopyToEnd(responseStream);
                            }
                        }
                        else if (compressionAlgorithm == (int)RpcOverHttpNewResponse.CompressionAlgorithm.None)
                        {
                            response.CopyToEnd(responseStream);
                        }
                        else
                        {
                            throw new IOException("Unexpected compression information received from server.");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Joins the pairs as key=value separated by '&amp;'. Only values are URL-encoded, in UTF-8, so
    /// {a: "x y"} gives "a=x+y". A key with several values gets them comma-joined by the
    /// collection's indexer.
    /// </summary>
    private static string BuildQueryString(NameValueCollection source)
    {
        var sb = new StringBuilder();
        foreach (var key in source.AllKeys)
        {
            if (sb.Length != 0)
                sb.Append('&');

            sb.Append(key);
            sb.Append('=');
            sb.Append(HttpUtility.UrlEncode(source[key], Encoding.UTF8));
        }
        return sb.ToString();
    }

    /// <summary>
    /// Returns the cached session ID or logs in, all under sessionIDLock. Concurrent callers
    /// therefore log in only once: later waiters find the new ID. On success it records the start
    /// time and the user name the server returned.
    /// </summary>
    private MSBinaryString SessionIDNeeded(bool forceNew)
    {

        lock (sessionIDLock)
        {
            // With maxSessionAge 3600 and a session started at 10:00, the first call after 11:00
            // forces a new login. A session supplied to a constructor has no start time, so its
            // age is not checked until this object logs in itself.
            if (!forceNew && maxSessionAge != null && sessionStartedAt != null)
            {
                if (sessionStartedAt?.AddSeconds(maxSessionAge.Value) < DateTime.UtcNow)
                {
                    forceNew = true;
                }
            }

            if (!forceNew && sessionID != null)
            {
                return sessionID.Value;
            }

            // Reached only when a new login is needed, which this mode cannot perform.
            if (Authentication == AuthenticationMode.ExternalSessionId)
            {
                throw new ServerLoginFailedException();
            }

            // The ID and start time are cleared before logging in, so a failed login leaves no
            // stale ID behind.
            sessionID = null;

            sessionStartedAt = null;


            var clientVersion = OverrideClientVersion ?? MSEnv.AppVersion;
            string userAgent = GetUserAgent();

            // Windows mode sends no user name, which also selects the Windows URL in HttpLogin.
            // Standard mode sends the name in lowercase.
            var loginUserName = Authentication == AuthenticationMode.Windows ? null : userName.ToLowerInvariant();
            var currentCulture = overrideCulture ?? Thread.CurrentThread.CurrentCulture;
            var currentUICulture = overrideCulture ?? Thread.CurrentThread.CurrentUICulture;

            if (protocol == ProtocolKind.Tcp)
            {
                // Logs in over a pooled TCP connection with the same retry rules as an ordinary
                // call.
                TcpDispatchInternal((conn) =>
                {
                    sessionID = conn.DoFastRpcLogin(clientVersion, ref loginUserName, Password, currentCulture.Name, currentUICulture.Name, userAgent, Environment.MachineName);
                });
            }
            else
            {
                sessionID = HttpLogin(ref loginUserName, Password, currentCulture.Name, currentUICulture.Name, userAgent, Environment.MachineName);
            }

            if (sessionID == null)
                throw new ServerLoginFailedException();

            sessionStartedAt = DateTime.UtcNow;
            // Stores the user name as returned by the server, which may differ from the name that
            // was sent.
            userName = loginUserName;
            return sessionID.Value;
        }
    }

    private static string GetUserAgent()
    {
        // Gives "RalviRio Command Line Client " or "RalviRio Client " followed by the application
        // version.
        string userAgent;
        if (ApplicationInstance.Environment == ApplicationInstance.MSEnvironment.CommandLineClient)
        {
            userAgent = "RalviRio Command Line Client " + MSEnv.AppVersion;
        }
        else
        {
            userAgent = "RalviRio Client " + MSEnv.AppVersion;
        }

        return userAgent;
    }

    /// <summary>
    /// Set once by the constructor. Decides how SessionIDNeeded logs in and whether it can log in
    /// at all.
    /// </summary>
    private enum AuthenticationMode
    {
        Standard,
        Windows,
        ExternalSessionId
    }
}
