/*
 * Runs a TLS-protected TCP endpoint that serves remote clients of the in-process admin API. A
 * background thread accepts connections and hands each one to the thread pool, which completes the
 * TLS handshake and then reads one command byte at a time. Each command byte selects a handler
 * that reads its request, answers on the same stream and returns, after which the next command
 * byte is awaited. Any exception or unknown byte closes the connection. The Windows SID from a
 * Negotiate exchange is kept per connection and passed along with later RPC, login and session
 * requests.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Threading;
using RalviRio.Common.Interfaces;
using RalviRio.Core;

internal sealed class TcpServer : IDisposable
{
	/// <summary>
	/// Invoked for each FastRpc request with the caller's endpoint, session id, method name and
	/// rewound request body. The returned stream becomes the response body and is disposed after
	/// sending.
	/// </summary>
	public delegate MSMemoryStream FastRpcHandler (ClientEndpoint remoteInfo, MSBinaryString sessionID, string method, MSMemoryStream requestStream);

	/// <summary>
	/// Responses shorter than this many bytes are sent uncompressed.
	/// </summary>
	private const int CompressMinSize = 1024;
	/// <summary>
	/// Upper bound on the declared uncompressed length of a gzip-compressed request; larger
	/// declarations are rejected before the body is read.
	/// </summary>
	private const int CompressMaxSize = 104857600;

	private readonly IPAddress listenAddress;
	private readonly int listenPort;
	private readonly IUncheckedAdminApi serviceInProc;
	private readonly FastRpcHandler fastRpcInvoke;
	private IClientConnector _clientLauncherServer;

	private X509Certificate _certificate;
	private TcpListener listener;
	private Thread listenerThread;

	public X509Certificate Certificate {
		get { return _certificate; }
		set { _certificate = value; }
	}

	public TcpServer (IPAddress listenAddress, int listenPort,
		X509Certificate cert, IUncheckedAdminApi serviceInProc, FastRpcHandler fastRpcInvoke,
		IClientConnector clientLauncherServer)
	{
		this.listenAddress = listenAddress;
		this.listenPort = listenPort;
		Certificate = cert;

		this.serviceInProc = serviceInProc;
		this.fastRpcInvoke = fastRpcInvoke;
		_clientLauncherServer = clientLauncherServer;
	}

	public void Dispose ()
	{
		Stop ();
	}

	public void Start ()
	{
		DebugLog.Info ("Starting TCP Server listening on $ port $...", listenAddress, listenPort);
		// Holding the lock makes the already-started check and the field assignments atomic with
		// respect to Stop and Listening.
		lock (this) {
			if (listener != null) {
				throw new InvalidOperationException ("MSTcpServer is already started.");
			}

			TcpListener l = new TcpListener (listenAddress, listenPort);
			l.Start ();

			this.listener = l;
			this.listenerThread = new Thread(ListenerThreadStart);
			// A background thread does not keep the process alive if Stop is never called.
			this.listenerThread.IsBackground = true;
			// The listener is passed as the thread argument, so the loop keeps using it even after
			// Stop clears the field.
			this.listenerThread.Start (listener);
		}
		DebugLog.Info ("Started TCP Server listening on $ port $.", listenAddress, listenPort);
	}

	public void Stop ()
	{
		lock (this) {
			if (listener != null) {
				DebugLog.Info ("Stopping TCP Server listening on $ port $...", listenAddress, listenPort);
				// Stopping the listener makes the blocked AcceptTcpClient throw, which ends the
				// accept loop so Join can return.
				listener.Stop ();

				listenerThread.Join ();
				listenerThread = null;

				listener = null;
				DebugLog.Info ("Stopped TCP Server listening on $ port $.", listenAddress, listenPort);
			}
		}
	}

	public bool Listening {
		get {
			lock (this) {
				return listener != null;
			}
		}
	}

	private void ListenerThreadStart (object listener_)
	{
		try {
			TcpListener listener = (TcpListener)listener_;
			while (true) {
				TcpClient client = listener.AcceptTcpClient ();
				// Disables Nagle's algorithm so the small command and response messages are sent
				// without delay.
				client.NoDelay = true;
				ThreadPool.QueueUserWorkItem (ClientConnected, client);
			}
		} catch (Exception ex) {
			// The interrupted-call error is what stopping the listener produces, so it is not
			// logged.
			if (!(ex is SocketException) || ((SocketException)ex).ErrorCode != 10004 /*WSAEINTR*/) {
				DebugLog.Exception ("MSTcpServer.ListenerThreadStart", ex);
			}
		}
	}

	private void ClientConnected (object client_)
	{
		ClientContext conn = new ClientContext();
		try {
			TcpClient client = (TcpClient)client_;
			conn.RemoteEndPoint = (IPEndPoint)client.Client.RemoteEndPoint;
			conn.__SslStream = new SslStream(client.GetStream(), false);
			// Server-side TLS with the configured certificate; no client certificate is requested.
			conn.__SslStream.AuthenticateAsServer(Certificate, false, TlsDefaults.DefaultTlsProtocols, false);
			// Each connection reads a single command byte asynchronously; the callback handles
			// that command and then starts the next read.
			conn.__SslStream.BeginRead(conn.__CommandBuffer, 0, 1, SslStreamReadCallback, conn);
		} catch (Exception ex) {
			DebugLog.Exception ("MSTcpServer.ConnectionThreadStart", ex);
			DisposeHelper.SafeDisposeAndNull(ref conn.__SslStream);
		}
	}

	private void SslStreamReadCallback (IAsyncResult ar)
	{
		ClientContext data = (ClientContext)ar.AsyncState;
		try {
			int count = data.__SslStream.EndRead (ar);
			// A zero-byte read means the client closed the connection.
			if (count == 0) {
				DisposeHelper.SafeDisposeAndNull (ref data.__SslStream);
				return;
			}

			switch (data.__CommandBuffer[0]) {
			case 0x01:
				// The SID from Negotiate authentication is stored on the connection and attached
				// to every later request as part of the ClientEndpoint.
				data.RemoteIdentitySid = DoAuthenticate (data.__SslStream);
				break;

			case 0x03:
				DoFastRpcLogin (new ClientEndpoint (data.RemoteEndPoint, data.RemoteIdentitySid), data.__SslStream);
				break;
			case 0x09:
				UnlockSessionWithMfaCode (new ClientEndpoint (data.RemoteEndPoint, data.RemoteIdentitySid), data.__SslStream);
				break;
			case 0x04:
				DoFastRpc (new ClientEndpoint (data.RemoteEndPoint, data.RemoteIdentitySid), data.__SslStream);
				break;

			case 0x05:
				DoClientLauncherConnect(data.__SslStream);
				break;
			case 0x06:
				DoClientLauncherDownload(data.__SslStream);
				break;
			case 0x07:
				DoAuthenticationSessionCreate(new ClientEndpoint (data.RemoteEndPoint, data.RemoteIdentitySid), data.__SslStream);
				break;
			case 0x08:
				DoAuthenticationSessionRequestState(data.__SslStream);
				break;

			default:
				DisposeHelper.SafeDisposeAndNull (ref data.__SslStream);
				return;
			}

			// Handlers run synchronously on this callback thread, so the next command is read only
			// after the current response has been flushed.
			data.__SslStream.BeginRead (data.__CommandBuffer, 0, 1, SslStreamReadCallback, data);
		} catch {
			DisposeHelper.SafeDisposeAndNull(ref data.__SslStream);
		}
	}

	private void DoAuthenticationSessionRequestState(SslStream stream)
	{
		// Responses are assembled in a BufferedStream and sent with one Flush. Requests are read
		// straight from the TLS stream, so no bytes of a following command are consumed ahead of
		// time.
		BufferedStream buf = new BufferedStream(stream);
		BinaryWriter w = new BinaryWriter(buf);

		BinaryReader r = new BinaryReader(stream);
		MSBinaryString sessionId = BinaryReadHelper.MSReadBinaryString(r, 4096);

		SessionStateRecord state;
		try {
			state = serviceInProc.AuthenticationSessionState(sessionId, false);
		} catch (Exception e) {
			DebugLog.ExceptionInContext("MSTcpServer", e, "DoAuthenticationSessionRequestState", 249);
			// A lookup failure is logged and reported as NotFound, so the client always receives a
			// state record.
			state = new SessionStateRecord { State = OpenIdLoginState.NotFound };
		}

		state.Serialize(w);

		buf.Flush();
	}

	private void DoAuthenticationSessionCreate(ClientEndpoint remoteInfo, SslStream stream)
	{
		BufferedStream buf = new BufferedStream(stream);
		BinaryWriter w = new BinaryWriter(buf);

		BinaryReader r = new BinaryReader(stream);
		ClientInfo request = ClientInfo.Deserialize(r);
		AuthenticationSession result;
		try {
			// The version mismatch is raised inside the try, so the client gets a failed session
			// result instead of a dropped connection.
			if (request.ClientVersion != MSEnv.AppVersion)
			{
				throw new Exception(string.Format("The version of the client ({0}) is incompatible with the version of the server ({1}).", request.ClientVersion, MSEnv.AppVersion));
			}

			result = serviceInProc.AuthenticationSessionCreate(remoteInfo, request);
		} catch (Exception e) {
			result = AuthenticationSession.Failed(e);
		}

		result.Serialize(w);

		buf.Flush();
	}

	private string DoAuthenticate (SslStream stream)
	{
		// The inner TLS stream is left open when the NegotiateStream is disposed, so the
		// connection keeps serving commands after authentication.
		using (NegotiateStream ns = new NegotiateStream (stream, true)) {
			ns.AuthenticateAsServer (CredentialCache.DefaultNetworkCredentials,
				ProtectionLevel.Sign, TokenImpersonationLevel.Identification);

			DebugLog.Info (String.Format ("NegotiateStream: ImpLevel={0}, ", ns.ImpersonationLevel) +
			String.Format ("Mutual={0}, ", ns.IsMutuallyAuthenticated) +
			String.Format ("Auth={0}, ", ns.IsAuthenticated) +
			String.Format ("Encrypted={0}, ", ns.IsEncrypted) +
			String.Format ("Signed={0}", ns.IsSigned));

			string sid = null;
			if (ns.IsAuthenticated) {
				WindowsIdentity identity = ns.RemoteIdentity as WindowsIdentity;
				if (identity != null) {
					DebugLog.Info (String.Format ("WinId: Auth={0}, ", identity.IsAuthenticated) +
					"Type=" + identity.AuthenticationType + ", Name=" + identity.Name + ", " +
					String.Format ("User={0}, ", identity.User) +
					String.Format ("ImpLevel={0}", identity.ImpersonationLevel));

					if (identity.IsAuthenticated && identity.User != null) {
						sid = StringUtil.Normalize (identity.User.Value);
					}
				}
			}

			// A missing SID, whether from failed authentication or a non-Windows identity, ends in
			// an exception that closes the connection.
			if (sid == null) {
				throw new AuthenticationException ("Negotiate Authentication failed.");
			}

			return sid;
		}
	}

	private void UnlockSessionWithMfaCode(ClientEndpoint remoteInfo, SslStream stream)
	{
		BufferedStream buf = new BufferedStream(stream);
		BinaryWriter w = new BinaryWriter(buf);

		BinaryReader r = new BinaryReader(stream);
		BinaryStreamHelper.RequireSignature(r, "MFA1");

		MSBinaryString sessionId = BinaryReadHelper.MSReadBinaryString(r, 8192);
		string code = BinaryReadHelper.MSReadString(r);
		bool trustDevice = r.ReadBoolean();

		Exception exception = null;
		bool success = false;
		string returnUrlFragment = null;
		try {
			success = serviceInProc.UnlockSessionWithMfaCode(remoteInfo, sessionId, code, trustDevice, 
				out returnUrlFragment);
		} catch (Exception e) {
			exception = e;
		}

		// Reply layout: a flag for an exception, then either the serialized exception or the
		// success flag followed by the return URL fragment.
		bool hasException = exception != null;
		w.Write(hasException);
		if (hasException) {
			ServerException.Serialize(w, exception);
		} else {
			// Success
			w.Write(success);
			BinaryWriteHelper.MSWriteString(w, returnUrlFragment);
		}

		buf.Flush();
	}

	private void DoFastRpcLogin (ClientEndpoint remoteInfo, SslStream stream)
	{
		BufferedStream buf = new BufferedStream (stream);
		BinaryWriter w = new BinaryWriter (buf);

		// Read ->
		BinaryReader r = new BinaryReader (stream);
		BinaryStreamHelper.RequireSignature (r, "FLRQ2");
		string clientVersion = BinaryReadHelper.MSReadSafeShortString (r);
		string username = BinaryReadHelper.MSReadSafeShortString (r);
		string method = BinaryReadHelper.MSReadSafeShortString (r);
		string parameters = BinaryReadHelper.MSReadString (r);
		string deviceInfoHash = BinaryReadHelper.MSReadSafeShortString(r);
		string browserCookieHash = BinaryReadHelper.MSReadSafeShortString (r);
		string elevationToken = BinaryReadHelper.MSReadSafeShortString(r);
		string hostname = BinaryReadHelper.MSReadSafeShortString(r);

		// Invoke
		MSBinaryString? sessionId;
		Exception exception = null;
		bool authenticated = true;
		string returnUrlFragment = null;
		try {
			// A rejected version surfaces as a failed login result rather than closing the
			// connection.
			if (clientVersion != MSEnv.AppVersion)
			{
				throw new Exception(string.Format("The version of the client ({0}) is incompatible with the version of the server ({1}).", clientVersion, MSEnv.AppVersion));
			}

			sessionId = serviceInProc.SessionLogin (remoteInfo, 
				ref username, method, deviceInfoHash, browserCookieHash, elevationToken, hostname,
				SessionLoginOptions.None, parameters, out authenticated, out returnUrlFragment);
		} catch (Exception ex) {
			sessionId = null;
			exception = ex;
		}

		// Respond ->
		if (sessionId != null && exception == null) {
			MfaLoginResult loginSuccessResponse = MfaLoginResult.Succeeded (sessionId.Value,
				username, authenticated, returnUrlFragment);
			loginSuccessResponse.Serialize(w);
		} else {
			MfaLoginResult.Failed (exception).Serialize (w);
		}

		buf.Flush ();
	}

	private void DoFastRpc (ClientEndpoint remoteInfo, SslStream stream)
	{
		// Protocol
		// -> FREQ2 [Str ClientVersion] [Bin SessionID] [Str Method] [Int64 length] [Bool compressed] [Payload]
		// <- FRES2 [Str ServerVersion] ([Byte 0] [Int64 length] [Bool compressed] [FinishedResult]
		//                              |[Byte 1] [Undefined]
		//                              |[Byte 2] [Undefined])

		BufferedStream buf = new BufferedStream (stream);
		BinaryWriter w = new BinaryWriter (buf);

		// Read ->
		BinaryReader r = new BinaryReader (stream);
		BinaryStreamHelper.RequireSignature (r, "FREQ2");
		string requestVersion = BinaryReadHelper.MSReadSafeShortString (r);
		MSBinaryString sessionID = BinaryReadHelper.MSReadBinaryString (r, 0x2000);
		string method = BinaryReadHelper.MSReadString (r);
		long requestLength = r.ReadInt64 ();

		// compressed flag
		byte datatype = r.ReadByte();
		// The flag byte must be 0 (raw) or 1 (gzip); any other value throws and closes the
		// connection.
		if (datatype > 1)
			throw new NotSupportedException();
		bool requestCompressed = datatype == 1;

		if (requestLength < 0)
			throw new InvalidDataException("Invalid request length.");
		if (requestCompressed && requestLength > CompressMaxSize)
			throw new InvalidDataException("Compressed request exceeds the maximum size.");

		using (MSMemoryStream requestStream = new MSMemoryStream()) {
			if (requestCompressed) {
				// The TLS stream is left open when the GZipStream is disposed.
				using (GZipStream toplimitedReq = new GZipStream(stream, CompressionMode.Decompress, true))
				{
					// Decompression is capped one byte past the declared length, so a payload that
					// inflates further or ends early gives a count that differs from it. For
					// example, a declared 100 bytes that inflates to 150 stops at 101 and throws.
					if (StreamCopyLimited(toplimitedReq, requestStream, requestLength) != requestLength)
						throw new IOException("Invalid number of bytes copied.");
				}
			} else {
				// An uncompressed body is copied by exactly its declared length.
				StreamUtil.Copy (stream, requestStream, requestLength);
			}

			// Write <-
			BinaryStreamHelper.WriteSignature (w, "FRES2");
			BinaryWriteHelper.MSWriteSafeShortString (w, MSEnv.AppVersion);
			if (requestVersion != MSEnv.AppVersion)
			{
				// A version mismatch sends status 2 and no body. The request has already been
				// read, so the stream stays aligned for the next command.
				w.Write ((byte)2); // Client version is incompatible
			} else {
				try {
					requestStream.Seek (0L, SeekOrigin.Begin);
					// Invoke
					using (MSMemoryStream responseStream = fastRpcInvoke (remoteInfo, sessionID, method, requestStream))
					{
						w.Write((byte)0);
						// The header carries the uncompressed response length even when the body
						// is sent compressed.
						w.Write(responseStream.Length);

						// store as compressed?
						var compressResponse = responseStream.Length >= CompressMinSize && requestStream.Length <= CompressMaxSize;
						w.Write((byte)(compressResponse ? 1 : 0) );
						// Write ->

						responseStream.Seek(0L, SeekOrigin.Begin);
						if( compressResponse ) {
							// Disposing the GZipStream before buf.Flush writes its final block
							// into the buffer; the buffer itself is left open.
							using (GZipStream toplimitedStream = new GZipStream(buf, CompressionMode.Compress, true))
							{
								StreamUtil.Copy(responseStream, toplimitedStream, responseStream.Length);
							}
						}
						else
							StreamUtil.Copy(responseStream, buf, responseStream.Length);
					}
				} catch (ServerLoginFailedException) {
					// Login failures become status 1 with no body; other exceptions reach the read
					// callback and close the connection.
					w.Write ((byte)1);
				}
			}
		}

		buf.Flush ();
	}


	private void DoClientLauncherConnect (SslStream stream)
	{
		BinaryReader r = new BinaryReader (stream);
		string uiCulture = BinaryReadHelper.MSReadSafeShortString (r);
		string userCulture = BinaryReadHelper.MSReadSafeShortString (r);
		string clientVersion = BinaryReadHelper.MSReadSafeShortString (r);

		// The client's cultures are applied to the current thread before Connect runs.
		ThreadUtilities.SafeSetCulturesIfNotNull(uiCulture, userCulture);

		string provisionalUser;
		MemoryStream responseStream;
		try {
			provisionalUser = this._clientLauncherServer.Connect (clientVersion);
		} catch (Exception ex) {
			// Replies are built in memory and sent in one write: byte 1 with the formatted
			// exception text, or byte 0 with the provisional user name.
			responseStream = new MemoryStream ();
			BinaryWriter fw = new BinaryWriter (responseStream);
			fw.Write ((byte)1);
			BinaryWriteHelper.MSWriteString (fw, ExceptionFormatter.Format (ex));

			stream.Write (responseStream.ToArray());
			return;
		}

		responseStream = new MemoryStream();
		BinaryWriter pw = new BinaryWriter (responseStream);
		pw.Write ((byte)0);
		BinaryWriteHelper.MSWriteString (pw, provisionalUser);
		stream.Write (responseStream.ToArray());
	}

	private void DoClientLauncherDownload (SslStream stream)
	{
		BinaryReader r = new BinaryReader (stream);
		string fileName = BinaryReadHelper.MSReadSafeShortString (r);

		Stream file = this._clientLauncherServer.Download (fileName);
		try {
			// A missing file is sent as an empty stream, so the client receives length 0 and no
			// content.
			if (file == null) {
				file = new MemoryStream ();
			}

			MemoryStream lengthHead = new MemoryStream();
			BinaryWriter lengthWriter = new BinaryWriter(lengthHead);
			// The variable-length length prefix and the file content are joined into one stream
			// and copied to the client in sequence.
			BinaryWriteHelper.MSWriteVInt64 (lengthWriter, file.Length);
			lengthHead.Seek (0L, SeekOrigin.Begin);

			file.Seek(0L, SeekOrigin.Begin);
			ConcatenatedStream head = new ConcatenatedStream(lengthHead.Length + file.Length, new Stream[] { lengthHead, file });
			StreamUtil.CopyToEnd(head, stream);
		} finally {
			DisposeHelper.DisposeAndNull (ref file);
		}
	}

	private static long StreamCopyToEnd (Stream fromStream, Stream toStream)
	{
		long totalRead = 0;
		byte[] buf = new byte[0x1000];
		int len = fromStream.Read (buf, 0, 0x1000);
		while (len > 0) {
			toStream.Write (buf, 0, len);
			totalRead += len;
			len = fromStream.Read (buf, 0, 0x1000);
		}
		return totalRead;
	}

	private static long StreamCopyLimited (Stream fromStream, Stream toStream, long limit)
	{
		long totalRead = 0;
		byte[] buf = new byte[0x1000];
		while (totalRead <= limit) {
			// Each read asks for at most limit + 1 - totalRead bytes, so the total can reach limit
			// + 1 but no more. That extra byte lets callers tell oversized input from an exact
			// fit; with limit 0, one byte of input yields 1.
			int len = fromStream.Read (buf, 0, (int)Math.Min (buf.Length, limit + 1 - totalRead));
			if (len <= 0) {
				break;
			}
			toStream.Write (buf, 0, len);
			totalRead += len;
		}
		return totalRead;
	}

	private static MSMemoryStream StreamReadBytes (Stream fromStream, int count)
	{
		byte[] buf = new byte[0x1000];
		MSMemoryStream result = new MSMemoryStream ();
		try {
			while (count > 0) {
				int read = fromStream.Read (buf, 0, Math.Min (buf.Length, count));
				if (read == 0) {
					throw new EndOfStreamException ();
				}
				result.Write (buf, 0, read);
				count -= read;
			}
			return result;
		} catch {
			DisposeHelper.DisposeAndNull (ref result);
			throw;
		}
	}
}
