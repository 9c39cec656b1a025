/*
 * Adapts a TLS 1.3 channel to the older TLS socket interface, so callers can connect, negotiate,
 * send, receive, poll and close through the same members. Until Negotiate succeeds, data calls go
 * to the plain socket or the lower-layer channel. After it succeeds, they go to the Tls13Channel
 * held in _tlsChannel. The older TlsSocket supplies the starting parameters and handles
 * certificates during the handshake. Poll and Receive share the pending receive request and the
 * _receiveEnd switch, so a shutdown seen by Poll makes later receives return 0. Most members turn
 * a Tls13Exception from the channel into a TlsException.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Rebex.AsyncHelpers;
using Rebex.Net.Channels;
using Rebex.Net.Tls13.Compatibility.Services;
using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.CryptoServices.PresharedKey;
using Rebex.Net.Tls13.DataFlow;
using Rebex.Net.Tls13.HandshakeProtocol;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Security.Certificates;
using Rebex.Tasks;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.Compatibility
{
    internal class Tls13Socket : ITlsSocket, IDisposable
    {
        /// <summary>
        /// Takes the lower channel, socket and entry-node factory from the parameters and starts
        /// unsecured, with no channel and no providers. When no older TlsSocket is passed, one is
        /// created and owned, so Close also closes it.
        /// </summary>
        public Tls13Socket(Tls13SocketParameters tls13SocketParameters, ILog log)
        {
            _lowerLayerChannel = tls13SocketParameters.LowerLayerChannel;
            _socket = tls13SocketParameters.Socket;
            _entryNodesFactory = tls13SocketParameters.EntryNodesFactory;
            // Timeouts start unlimited until the Timeout setter replaces them.
            _timeouts = new ChannelTimeoutInfo(TimeSpan.MaxValue);
            _dataAvailableProvider = Optional<IDataAvailableProvider>.None;
            _remoteCertificateProvider = Optional<IRemoteCertificateProvider>.None;
            _tlsCipherProvider = Optional<ITlsCipherInfoProvider>.None;
            _oldTlsSocket = tls13SocketParameters.OldTlsSocket ?? new TlsSocket();
            _ownOldTlsSocket = tls13SocketParameters.OldTlsSocket == null;
            // Goes through the Parameters setter, which clones the older socket's parameters if
            // they are read-only.
            Parameters = _oldTlsSocket.Parameters;

            // Looks up ISocketExt on the underlying socket. The Begin/End connect methods depend
            // on it, and so does Available before negotiation.
            _getSocketExtFunc = () =>
            {
                if (_socket is ISocketExt socketExt)
                {
                    return Optional.Some(socketExt);
                }

                return Optional.None<ISocketExt>();
            };

            // Wrapped by Memoize so later calls reuse the result of the type test.
            _getSocketExtFunc = _getSocketExtFunc.Memoize();
            _negotiateStartSwitch = new OnOffSwitch();
            // A completed task whose result is 1 lets the first Poll skip waiting. Because 1 is
            // not 0, it is not read as a shutdown.
            _lastReceiveRequestTask = _oneByteReceivedInitialTask;
            _log = log;
            // Turned on when Poll sees the secure channel close. From then on receiveCommon
            // returns 0.
            _receiveEnd = new OnOffSwitch();
        }

        public event EventHandler<TlsDebugEventArgs> Debug;

        /// <summary>
        /// Without a TLS channel, readiness comes from _receiveEnd or from the underlying socket
        /// with the given mode. With a TLS channel the mode is not used, and only incoming data is
        /// checked.
        /// </summary>
        public bool Poll(int microSeconds, SocketSelectMode mode)
        {
            var result = false;
            try
            {
                result = _tlsChannel.IsSome
                             ? tlsChannelPoll(microSeconds, _tlsChannel.UnsafeGetValue())
                             : _receiveEnd.IsOn || _socket.Poll(microSeconds, mode);
            }
            catch (Tls13Exception tls13Exception)
            {
                rethrowTls13ExceptionAsTlsException(tls13Exception);
            }

            return result;
        }

        /// <summary>
        /// Waits up to microSeconds for decrypted data. The receive request is kept in
        /// _lastReceiveRequestTask across calls, so a request left pending by an earlier Poll is
        /// awaited rather than issued again.
        /// </summary>
        private bool tlsChannelPoll(int microSeconds, ITlsChannel channel)
        {
            var tickCountStart = Environment.TickCount;

            while (true)
            {
                if (_lastReceiveRequestTask.IsCompleted == false)
                {
                    // Yields the thread once and checks again before deciding whether time
                    // remains.
                    Thread.Sleep(0);
                    if (_lastReceiveRequestTask.IsCompleted == false)
                    {
                        if (canPollAgain(microSeconds, tickCountStart))
                        {
                            continue;
                        }

                        return false;
                    }
                }

                // The task is complete here, so Result does not block; it holds the byte count of
                // the last receive request.
                var bytesRead = _lastReceiveRequestTask.Result;

                // Buffered data is checked first, so data that arrived before a shutdown is still
                // reported as readable.
                if (getAvailableDataCount() > 0)
                {
                    return true;
                }

                // Hiding the channel sends later calls to the plain paths. Returning true lets the
                // caller's next Receive see 0 through _receiveEnd.
                if (bytesRead == 0) // channel was shutdown
                {
                    _receiveEnd.On();
                    hideSecureChannel();
                    return true;
                }

                // With no data yet, a new request is issued with no timeout of its own;
                // canPollAgain enforces Poll's limit instead. Example: with microSeconds 0, the
                // first pass finds the initial task done, sees no data, issues one request and
                // returns false.
                _lastReceiveRequestTask = ((ITlsReceiveChannel)channel).RequestReceiveAsync(ScheduledOperationTaskType.FinalResultTask, ChannelTimeoutInfo.Infinite.ReceiveTimeout);

                if (canPollAgain(microSeconds, tickCountStart) == false)
                {
                    break;
                }
            }

            return false;
        }

        /// <summary>
        /// Environment.TickCount has a resolution of milliseconds, so the elapsed time is converted
        /// to microseconds in a long. For example, 3 ms elapsed gives 3000 µs, which meets a 3000
        /// µs limit and ends polling. A limit of 0 always stops after one pass; a negative limit
        /// never stops, as with Socket.Poll, which waits without end for a negative timeout.
        /// </summary>
        private static bool canPollAgain(int microSeconds, int operationStart)
        {
            // The subtraction is done in int, so the difference stays right across TickCount
            // wraparound before it is widened to long.
            var elapsedUs = (Environment.TickCount - operationStart) * 1000L;
            if (microSeconds >= 0 && elapsedUs >= microSeconds)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Never returns normally; the original exception is kept as the inner exception.
        /// </summary>
        private static void rethrowTls13ExceptionAsTlsException(Tls13Exception tls13Exception)
        {
            throw new TlsException(tls13Exception.Message, tls13Exception);
        }

        public int Send(byte[] buffer)
        {
            Common.CheckArgumentNotNull(buffer, "buffer");
            return Send(buffer, 0, buffer.Length, SocketFlags.None);
        }

        public int Send(byte[] buffer, SocketFlags socketFlags)
        {
            Common.CheckArgumentNotNull(buffer, "buffer");
            return Send(buffer, 0, buffer.Length, socketFlags);
        }

        public int Send(byte[] buffer, int size, SocketFlags socketFlags)
        {
            return Send(buffer, 0, size, socketFlags);
        }

        public int Send(byte[] buffer, int offset, int size)
        {
            return Send(buffer, offset, size, SocketFlags.None);
        }

        /// <summary>
        /// Before negotiation the data goes to the lower-layer channel under the Timeout limit;
        /// afterwards the TLS channel encrypts it. socketFlags is not used. The call blocks until
        /// the send task finishes and returns its byte count.
        /// </summary>
        public int Send(byte[] buffer, int offset, int size, SocketFlags socketFlags)
        {
            Task<int> task = null;
            try
            {
                Common.CheckBuffer(buffer, offset, size);
                var data = buffer.Slice(offset, size);

                task = _tlsChannel.IsSome
                             ? _tlsChannel.UnsafeGetValue().SendAsync(data)
                             : _lowerLayerChannel.SendAsync(data).WithTimeout(Timeout);
                // Waiting inside the try lets a Tls13Exception from the finished task be
                // converted.
                task.WaitAndRethrowFirstException();
            }
            catch (Tls13Exception tls13Exception)
            {
                rethrowTls13ExceptionAsTlsException(tls13Exception);
            }

            return task.Result;
        }

        public int Receive(byte[] buffer)
        {
            Common.CheckArgumentNotNull(buffer, "buffer");
            return Receive(buffer, 0, buffer.Length, SocketFlags.None);
        }

        public int Receive(byte[] buffer, SocketFlags socketFlags)
        {
            Common.CheckArgumentNotNull(buffer, "buffer");
            return Receive(buffer, 0, buffer.Length, socketFlags);
        }

        public int Receive(byte[] buffer, int size, SocketFlags socketFlags)
        {
            return Receive(buffer, 0, size, socketFlags);
        }

        public int Receive(byte[] buffer, int offset, int size)
        {
            return Receive(buffer, offset, size, SocketFlags.None);
        }

        /// <summary>
        /// socketFlags is not used; this overload and the nonBlocking one both block in
        /// receiveCommon.
        /// </summary>
        public int Receive(byte[] buffer, int offset, int size, SocketFlags socketFlags)
        {
            return receiveCommon(buffer, offset, size);
        }

        /// <summary>
        /// The switch turns on only once, so a second call throws until Unprotect turns it off
        /// again.
        /// </summary>
        public void Negotiate()
        {
            if (_negotiateStartSwitch.On() == false)
            {
                throw new InvalidOperationException("Socket is already secured.");
            }

            // all Rebex code expects to work with read-only parameters
            _parameters = _parameters.CloneReadOnly();

            // prepare parameters for actual connection

            var channelTimeoutInfo = new ChannelTimeoutInfo(Timeout,
                                                            Timeout,
                                                            60000);

            // The socket always acts as the client. From here on the Parameters setter throws,
            // because the stored parameters are read-only.
            var channelSettings = new Tls13ChannelSettings(EndPointRole.Client, channelTimeoutInfo, _parameters.GetProtocolVersions());

            var tls13Channel = new Tls13Channel(_lowerLayerChannel, _entryNodesFactory, _log, channelSettings);

            _dataAvailableProvider = tls13Channel;
            _remoteCertificateProvider = tls13Channel;
            _tlsCipherProvider = tls13Channel;
            // The channel is stored twice. hideSecureChannel clears _tlsChannel when the
            // connection ends or is unprotected, while _tlsChannelPermanentRef stays set so Close
            // can still dispose the channel. The cipher and certificate providers are not cleared,
            // so their properties stay readable afterwards.
            _tlsChannelPermanentRef = _tlsChannel = tls13Channel;

            var handshakeSettings = createHandshakeSettings();
            // Blocks until the handshake ends. This call has no catch, so a Tls13Exception from
            // the handshake is not turned into a TlsException here.
            tls13Channel.StartHandshakeAsync(handshakeSettings).WaitAndRethrowFirstException();

            _log.WriteFormat(LogLevel.Info, "TLS", "Connection secured using cipher: {0}.", Cipher);
        }

        public void Renegotiate()
        {
            throw new InvalidOperationException("Renegotiation is not supported by the TLS 1.3 protocol.");
        }

        public void Unprotect()
        {
            try
            {
                // Off fails when Negotiate has not turned the switch on.
                if (_negotiateStartSwitch.Off() == false)
                {
                    throw new InvalidOperationException("Socket has not been secured yet.");
                }

                // The channel is read before it is hidden, so it can still be disposed after the
                // fields are cleared; later calls use the plain socket.
                var tlsChannel = _tlsChannel;

                hideSecureChannel();

                if (tlsChannel.IsSome)
                {
                    tlsChannel.UnsafeGetValue().Dispose();
                }
            }
            catch (Tls13Exception tls13Exception)
            {
                rethrowTls13ExceptionAsTlsException(tls13Exception);
            }
        }

        public void Connect(EndPoint remoteEP)
        {
            createServerNameFromEndpoint(remoteEP);
            _socket.Connect(remoteEP);
        }

        public void Connect(string serverName, int serverPort)
        {
            _serverName = new ServerName(serverName);
            _socket.Connect(serverName, serverPort);
        }

        public object GetObject(object arg)
        {
            return null;
        }

        /// <summary>
        /// With a TLS channel the channel shuts itself down and how is not used. Otherwise the
        /// socket is shut down in the given direction.
        /// </summary>
        public void Shutdown(SocketShutdown how)
        {
            try
            {
                if (_tlsChannel.IsSome)
                {
                    _tlsChannel.UnsafeGetValue().ShutdownAsync().WaitAndRethrowFirstException();
                }
                else
                {
                    _socket.Shutdown(how);
                }
            }
            catch (Tls13Exception tls13Exception)
            {
                rethrowTls13ExceptionAsTlsException(tls13Exception);
            }
        }

        /// <summary>
        /// Uses the permanent reference, so a channel hidden by Unprotect or by a detected shutdown
        /// is still disposed. The socket is closed directly only if no channel was ever created.
        /// The older TlsSocket is closed only when this instance created it.
        /// </summary>
        public void Close()
        {
            try
            {
                hideSecureChannel();

                if (_tlsChannelPermanentRef.IsSome)
                {
                    _tlsChannelPermanentRef.UnsafeGetValue().Dispose();
                }
                else
                {
                    _socket.Close();
                }

                if (_ownOldTlsSocket)
                {
                    _oldTlsSocket.Close();
                }
            }
            catch (Tls13Exception tls13Exception)
            {
                rethrowTls13ExceptionAsTlsException(tls13Exception);
            }
        }

        public void Dispose()
        {
            Close();
        }

        public EndPoint Listen(ISocket controlSocket)
        {
            throw new NotImplementedException();
        }

        public ISocket Accept()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only a ProxySocket exposes a System.Net socket; any other ISocket gives null.
        /// </summary>
        public System.Net.Sockets.Socket Socket
        {
            get
            {
                var proxySocket = _socket as ProxySocket;
                return proxySocket != null ? proxySocket.Socket : null;
            }
        }

        public int Timeout
        {
            get
            {
                // Reports -1 when the stored receive timeout is int.MaxValue, matching the -1 that
                // the setter accepts.
                if (_timeouts.ReceiveTimeoutInMs == int.MaxValue)
                {
                    return -1;
                }
                return _timeouts.ReceiveTimeoutInMs;
            }
            set
            {
                // Both -1 and 0 mean no limit.
                if (value < -1)
                {
                    throw Messages.CreateArgumentOutOfRangeException("value", value, "Timeout is out of range of valid values.");
                }

                // The socket gets a clamped value while the channel timeouts keep the raw one.
                // Example: 500 gives a socket timeout of 1000 and channel timeouts of 500; 0 gives
                // the socket int.MaxValue.
                var socketTimeout = value;

                if (value < 1)
                {
                    socketTimeout = Int32.MaxValue;
                }
                else if (value < 1000)
                {
                    socketTimeout = 1000;
                }

                _timeouts = new ChannelTimeoutInfo(value, value, 60000);
                _socket.Timeout = socketTimeout;
            }
        }

        public EndPoint RemoteEndPoint
        {
            get { return _socket.RemoteEndPoint; }
        }

        public EndPoint LocalEndPoint
        {
            get { return _socket.LocalEndPoint; }
        }

        public SocketInformation Information
        {
            get { return new SocketInformation(_socket); }
        }

        public bool Connected
        {
            get { return _socket.Connected; }
        }

        public TlsSession Session
        {
            get
            {
                // Blocks on the channel's ticket list and wraps the first ticket. Returns null
                // before negotiation, after the channel is hidden, or when the list is empty.
                PskSessionTicket pskSessionTicket = null;
                try
                {
                    if (_tlsChannel.IsSome == false)
                    {
                        return null;
                    }

                    pskSessionTicket = _tlsChannel.UnsafeGetValue().GetPskSessionTickets().Result.FirstOrDefault();
                }
                catch (Tls13Exception tls13Exception)
                {
                    rethrowTls13ExceptionAsTlsException(tls13Exception);
                }

                if (pskSessionTicket == null)
                {
                    return null;
                }

                return new TlsSession(pskSessionTicket);
            }
        }
        
        public TlsCipher Cipher
        {
            get
            {
                TlsCipher cipher = null;
                try
                {
                    // Falls back to TlsCipher.None before negotiation or when the provider reports
                    // no cipher.
                    cipher = _tlsCipherProvider.IsSome
                                 ? _tlsCipherProvider.UnsafeGetValue().GetTlsCipher().Result.GetValueOrElse(TlsCipher.None)
                                 : TlsCipher.None;
                    return cipher;
                }
                catch (Tls13Exception tls13Exception)
                {
                    rethrowTls13ExceptionAsTlsException(tls13Exception);
                }

                return cipher;
            }
        }

        public CertificateChain ServerCertificate
        {
            get
            {
                CertificateChain serverCertificate = null;
                try
                {
                    // For a server entity this is the locally set certificate. For a client it is
                    // the peer's chain from the provider, or null before negotiation.
                    serverCertificate = Parameters.Entity == TlsConnectionEnd.Server
                                            ? Parameters.Certificate
                                            : _remoteCertificateProvider.IsSome
                                                ? _remoteCertificateProvider.UnsafeGetValue().GetRemoteCertificate().Result.GetValueOrElse((CertificateChain)null)
                                                : null;
                }
                catch (Tls13Exception tls13Exception)
                {
                    rethrowTls13ExceptionAsTlsException(tls13Exception);
                }

                return serverCertificate;
            }
        }

        public CertificateChain ClientCertificate
        {
            get
            {
                CertificateChain clientCertificate = null;
                try
                {
                    // Null for a client entity; otherwise the peer's chain as the provider reports
                    // it.
                    clientCertificate = Parameters.Entity == TlsConnectionEnd.Client
                                            ? null
                                            : _remoteCertificateProvider.IsSome
                                                ? _remoteCertificateProvider.UnsafeGetValue().GetRemoteCertificate().Result.GetValueOrElse((CertificateChain)null)
                                                : null;
                }
                catch (Tls13Exception tls13Exception)
                {
                    rethrowTls13ExceptionAsTlsException(tls13Exception);
                }

                return clientCertificate;
            }
        }

        public bool IsSecure
        {
            get { return _tlsChannel.IsSome; }
        }

        public TlsConnectionEnd Entity
        {
            get { return Parameters.Entity; }
        }

        public TlsCompressionMethod CompressionMethod
        {
            get { return TlsCompressionMethod.None; }
        }

        public TlsParameters Parameters
        {
            get
            {
                return _parameters;
            }
            set
            {
                // Parameters can be set only while the stored ones are not read-only, which means
                // before Negotiate. Null becomes a default TlsParameters, and read-only input is
                // cloned rather than stored as is.
                if (_parameters != null && _parameters.ReadOnly)
                {
                    throw new InvalidOperationException("Cannot change parameters that are being used for a socket at the moment.");
                }

                if (value == null)
                {
                    value = new TlsParameters();
                }

                _parameters = value.ReadOnly ? value.Clone() : value;
            }
        }

        public TlsDebugLevel DebugLevel { get; set; }

        public ILogWriter LogWriter { get; set; }

        public ISocketFactory Factory
        {
            get { throw new NotImplementedException(); }
        }

        public int Available
        {
            get
            {
                var available = 0;
                try
                {
                    // Before negotiation this needs ISocketExt and throws NotSupportedException
                    // without it. With a channel it first waits for the handshake to complete.
                    available = getAvailableDataCount();
                }
                catch (Tls13Exception tls13Exception)
                {
                    rethrowTls13ExceptionAsTlsException(tls13Exception);
                }
                return available;
            }
        }

        public string SessionID
        {
            get { return null; }
        }

        /// <summary>
        /// nonBlocking is not used.
        /// </summary>
        public int Receive(byte[] buffer, int offset, int size, bool nonBlocking)
        {
            return receiveCommon(buffer, offset, size);
        }

        public bool Poll(int timeout)
        {
            return Poll(timeout, SocketSelectMode.SelectRead);
        }

        /// <summary>
        /// Returns 0 once _receiveEnd is on, without touching any channel. Otherwise the TLS
        /// channel decrypts into the slice. Without a channel, the socket's synchronous Receive
        /// result is wrapped as a task, so both paths end in the same wait and Result.
        /// </summary>
        private int receiveCommon(byte[] buffer, int offset, int size)
        {
            Task<int> task = null;
            try
            {
                Common.CheckBuffer(buffer, offset, size);

                ArrayView<byte> data = buffer.Slice(offset, size);

                if (_receiveEnd.IsOn)
                {
                    return 0;
                }

                task = _tlsChannel.IsSome
                           ? _tlsChannel.UnsafeGetValue().ReceiveAsync(data)
                           : _socket.Receive(buffer, offset, size, SocketFlags.None).AsTask();

                task.WaitAndRethrowFirstException();
            }
            catch (Tls13Exception tls13Exception)
            {
                rethrowTls13ExceptionAsTlsException(tls13Exception);
            }

            return task.Result;
        }

        /// <summary>
        /// The IP address text becomes the server name, used at handshake time unless the
        /// parameters give a CommonName. Any other endpoint type gives an empty ServerName.
        /// </summary>
        private void createServerNameFromEndpoint(EndPoint remoteEP)
        {
            var ipEndpoint = remoteEP as IPEndPoint;

            _serverName = ipEndpoint != null && ipEndpoint.Address != null
                              ? new ServerName(ipEndpoint.Address.ToString())
                              : new ServerName();
        }

        /// <summary>
        /// Builds the handshake from the stored parameters: allowed suites, groups, signatures and
        /// versions. A resumable session in the parameters supplies its PSK ticket; otherwise the
        /// ticket list is empty. A non-empty CommonName overrides the name captured at Connect.
        /// Certificate checks go through the older TlsSocket via LegacyCertificateServiceAdapter.
        /// </summary>
        private HandshakeSettings createHandshakeSettings()
        {
            var cipherSuites = _parameters.GetAllowedCipherSuites();
            var namedGroups = _parameters.GetAllowedNamedGroups();
            var signatureSchemes = _parameters.GetAllowedSignatureAlgorithms();
            var protocolVersions = _parameters.GetProtocolVersions();

            var pskSeesionTickets = _parameters.Session != null && _parameters.Session.HasPskSessionTicket
                                        ? (ArrayView<PskSessionTicket>)new[] { _parameters.Session.PskSessionTicket.UnsafeGetValue() }
                                        : ArrayView<PskSessionTicket>.Empty;
            var handhakeSettings = new HandshakeSettings(cipherSuites, namedGroups, signatureSchemes)
                                       {
                                           ProtocolVersions = protocolVersions,
                                           ServerName = !String.IsNullOrEmpty(_parameters.CommonName) ? new ServerName(_parameters.CommonName) : _serverName,
                                           OverrideCertificateService = new LegacyCertificateServiceAdapter(_oldTlsSocket, _parameters),
                                           LegacyTlsParameters = _parameters,
                                           GenerateKeyShares = true,
                                           PskSessionTickets = pskSeesionTickets
                                       };
            return handhakeSettings;
        }

        /// <summary>
        /// Clears only the channel and the data provider. The permanent reference and the cipher
        /// and certificate providers stay set.
        /// </summary>
        private void hideSecureChannel()
        {
            _tlsChannel = Optional<ITlsChannel>.None;
            _dataAvailableProvider = Optional<IDataAvailableProvider>.None;
        }

        /// <summary>
        /// Accepts either the bare task or the AsyncResultWithState wrapper that beginAsyncMethod
        /// returns, then waits for it and returns its result. Example: when BeginSend got a
        /// non-null state, EndSend takes the wrapper's Task and casts it to Task&lt;int&gt;.
        /// </summary>
        private static TR endAsyncMethod<TR>(IAsyncResult asyncResult)
        {
            if (asyncResult == null)
            {
                throw new ArgumentNullException("asyncResult");
            }

            Task<TR> task = null;

            try
            {
                var asyncResultWithState = asyncResult as AsyncResultWithState;
                task = (Task<TR>)(asyncResultWithState == null ? asyncResult : asyncResultWithState.Task);
                task.WaitAndRethrowFirstException();
            }
            catch (Tls13Exception tls13Exception)
            {
                rethrowTls13ExceptionAsTlsException(tls13Exception);
            }

            return task.Result;
        }

        private static IAsyncResult beginAsyncMethod(AsyncCallback callback, object state, Task task)
        {
            // The wrapper is made only when state is given, so the caller's state object travels
            // with the task. The callback receives the same object that is returned.
            IAsyncResult asyncResult = state != null ? (IAsyncResult)new AsyncResultWithState(task, state) : task;

            if (callback != null)
            {
                task.ContinueWith(_ => callback(asyncResult));
            }

            return asyncResult;
        }

        private static int noDataAvailable()
        {
            return ZeroDataAvailableProvider.Instance.GetDataAvailableCount().Result;
        }

        private int getTlsChannelData(ITlsChannel channel)
        {
            // Waiting for the handshake first means no count is read mid-handshake. If the data
            // provider has been cleared, 0 is returned.
            waitForHandshakeCompleted(channel);

            if (_dataAvailableProvider.IsSome == false)
            {
                return noDataAvailable();
            }

            return _dataAvailableProvider.UnsafeGetValue().GetDataAvailableCount().Result;
        }

        private static void waitForHandshakeCompleted(ITlsChannel channel)
        {
            channel.HandshakeCompleted.WaitAndRethrowFirstException();
        }

        private TR tryRunSocketExtMethod<TR>(Func<ISocketExt, TR> socketExtFunction)
        {
            // Throws NotSupportedException when the socket does not implement ISocketExt.
            var socketExt = _getSocketExtFunc();

            if (socketExt.IsSome)
            {
                return socketExtFunction(socketExt.UnsafeGetValue());
            }

            throw new NotSupportedException("This functionality is not supported by this socket type.");
        }

        private static readonly Task<int> _oneByteReceivedInitialTask = TaskTools.FromResult(1);

        private readonly ITlsDataFlowEntryNodesFactory _entryNodesFactory;
        private readonly Func<Optional<ISocketExt>> _getSocketExtFunc;
        private readonly ILog _log;
        private readonly IChannel _lowerLayerChannel;
        private readonly OnOffSwitch _negotiateStartSwitch;
        private readonly OnOffSwitch _receiveEnd;
        private readonly TlsSocket _oldTlsSocket;
        private readonly bool _ownOldTlsSocket;
        private readonly ISocket _socket;
        private Optional<IDataAvailableProvider> _dataAvailableProvider;
        /// <summary>
        /// The receive request that Poll last issued or waited on, kept between Poll calls.
        /// </summary>
        private Task<int> _lastReceiveRequestTask;
        private TlsParameters _parameters;
        private Optional<IRemoteCertificateProvider> _remoteCertificateProvider;
        private Optional<ITlsCipherInfoProvider> _tlsCipherProvider;
        private ChannelTimeoutInfo _timeouts;
        private Optional<ITlsChannel> _tlsChannel;
        private Optional<ITlsChannel> _tlsChannelPermanentRef;
        private ServerName _serverName;

        private int getAvailableDataCount()
        {
            // Routes to the TLS channel when present; otherwise it uses ISocketExt.Available.
            return _tlsChannel.IsSome
                       ? getTlsChannelData(_tlsChannel.UnsafeGetValue())
                       : tryRunSocketExtMethod(socketExt => socketExt.Available);
        }

        public SocketState GetConnectionState()
        {
            try
            {
                // Reports Connected while decrypted or socket data is still available, even if the
                // socket itself is no longer connected.
                if (_socket.GetConnectionState() == SocketState.Connected || hasAvailableData())
                {
                    return SocketState.Connected;
                }
            }
            catch (Tls13Exception tls13Exception)
            {
                rethrowTls13ExceptionAsTlsException(tls13Exception);
            }

            return SocketState.NotConnected;
        }

        private bool hasAvailableData()
        {
            return getAvailableDataCount() > 0;
        }

        public IAsyncResult BeginConnect(EndPoint remoteEP, AsyncCallback callback, object state)
        {
            // Captures the server name before the ISocketExt connect starts, as the synchronous
            // Connect does.
            createServerNameFromEndpoint(remoteEP);
            return tryRunSocketExtMethod(socketExt => socketExt.BeginConnect(remoteEP, callback, state));
        }

        public IAsyncResult BeginConnect(string serverName, int serverPort, AsyncCallback callback, object state)
        {
            _serverName = new ServerName(serverName);
            return tryRunSocketExtMethod(socketExt => socketExt.BeginConnect(serverName, serverPort, callback, state));
        }

        public void EndConnect(IAsyncResult asyncResult)
        {
            // ToFunc adapts the void action so that tryRunSocketExtMethod can be reused.
            Action<ISocketExt> action = socketExt => socketExt.EndConnect(asyncResult);
            tryRunSocketExtMethod(action.ToFunc());
        }

        public IAsyncResult BeginListen(ISocket controlSocket, AsyncCallback callback, object state)
        {
            throw new NotImplementedException();
        }

        public EndPoint EndListen(IAsyncResult asyncResult)
        {
            throw new NotImplementedException();
        }

        public IAsyncResult BeginAccept(AsyncCallback callback, object state)
        {
            throw new NotImplementedException();
        }

        public ISocket EndAccept(IAsyncResult asyncResult)
        {
            throw new NotImplementedException();
        }

        public IAsyncResult BeginSend(byte[] buffer, int offset, int size, SocketFlags socketFlags, AsyncCallback callback, object state)
        {
            // Buffer checks run outside the try and throw before any task starts. EndSend later
            // waits and converts exceptions.
            Common.CheckBuffer(buffer, offset, size);
            var data = buffer.Slice(offset, size);

            Task task = null;
            try
            {
                task = _tlsChannel.IsSome
                           ? _tlsChannel.UnsafeGetValue().SendAsync(data)
                           : _lowerLayerChannel.SendAsync(data).WithTimeout(Timeout);
            }
            catch (Tls13Exception tls13Exception)
            {
                rethrowTls13ExceptionAsTlsException(tls13Exception);
            }

            return beginAsyncMethod(callback, state, task);
        }

        public int EndSend(IAsyncResult asyncResult)
        {
            return endAsyncMethod<int>(asyncResult);
        }

        public IAsyncResult BeginReceive(byte[] buffer, int offset, int size, SocketFlags socketFlags, AsyncCallback callback, object state)
        {
            Common.CheckBuffer(buffer, offset, size);

            ArrayView<byte> data = buffer.Slice(offset, size);

            Task task = null;
            try
            {
                // Before negotiation this reads from the lower-layer channel under the Timeout
                // limit, unlike the synchronous Receive, which reads from the socket.
                task = _tlsChannel.IsSome
                           ? _tlsChannel.UnsafeGetValue().ReceiveAsync(data)
                           : _lowerLayerChannel.ReceiveAsync(data).WithTimeout(Timeout);
            }
            catch (Tls13Exception tls13Exception)
            {
                rethrowTls13ExceptionAsTlsException(tls13Exception);
            }

            return beginAsyncMethod(callback, state, task);
        }

        public int EndReceive(IAsyncResult asyncResult)
        {
            return endAsyncMethod<int>(asyncResult);
        }
    }
}
