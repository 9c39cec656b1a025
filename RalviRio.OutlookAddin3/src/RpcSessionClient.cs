using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading;
using RalviRio.Core;
using RalviRio.Common;
using RalviRio.Common.Types;
using RalviRio.Common.Interfaces;
using System.Globalization;
using System.IO.Compression;
using System.Text;

internal sealed class RpcSessionClient : ClientSessionBase
{
	#region Construction
	public const string HttpsProtocolPrefix = "https://";
	private const int keepAliveInterval = 60000;
	/// <summary>
	/// The first keep-alive fires one minute before the server session would expire. With a
	/// 20-minute expiry that is 60000 * 19 = 1140000 ms, then every 60 s after that.
	/// </summary>
	private static readonly int keepAliveDueTime = 60000 * (MSConstants.SessionExpirationInMinutes - 1);

	private readonly object sessionIDLock = new object();
	private bool useInitialCertificateRevocationCheck = true;
	private RpcSessionClient(string hostAndPort, string userName, bool useInitialCertificateRevocationCheck)
	{
		Initialize(hostAndPort, useInitialCertificateRevocationCheck, Thread.CurrentThread.CurrentCulture);
		sessionID = null;
		this.userName = userName;
		UsedAuthentication = AuthenticationMethod.Standard;
	}

	private RpcSessionClient(string hostAndPort, bool useInitialCertificateRevocationCheck)
	{
		Initialize(hostAndPort, useInitialCertificateRevocationCheck);
		if (this.protocol == ConnectionProtocol.Https)
		{
			throw new UserErrorException(SR.ServerDoesNotSupportWindowsAuthentication);
		}
		sessionID = null;
		userName = null;
		UsedAuthentication = AuthenticationMethod.Windows;
	}

	/// <summary>
	/// Timer callbacks can overlap; the flag skips a tick while an earlier one is still running. A
	/// login failure ends keep-alive for good by clearing the session and disposing the timer;
	/// other errors are ignored so the next tick tries again.
	/// </summary>
	private void KeepAliveTimerCallBack(object state)
	{
		if (this.keepAliveTimerCallBackRunning)
		{
			return;
		}
		this.keepAliveTimerCallBackRunning = true;
		try
		{
			// Checked without the lock to skip cheaply, then checked again inside the lock because
			// another thread may have cleared it meanwhile.
			if (sessionID == null)
			{
				return;
			}

			lock (this.sessionIDLock)
			{
				try
				{
					if (sessionID == null)
					{
						return;
					}
					Intf.SessionKeepAlive();
				}
				catch (ServerLoginFailedException)
				{
					sessionID = null;
					DisposeHelper.SafeDisposeAndNull(ref keepAliveTimer);
				}
				catch
				{
				}
			}
		}
		finally
		{
			this.keepAliveTimerCallBackRunning = false;
		}
	}

	private void Initialize(string hostAndPort, bool useInitialCertificateRevocationCheck, CultureInfo overrideCulture = null)
	{
		if (hostAndPort == null)
		{
			throw new ArgumentNullException(nameof(hostAndPort));
		}
		this.useInitialCertificateRevocationCheck = useInitialCertificateRevocationCheck;
		this.overrideCulture = overrideCulture;
		InternalSetProtocolHostPortInstance(hostAndPort);
		// The name localhost is replaced with the IPv4 loopback address so connections go to
		// 127.0.0.1.
		if (this.Host == "localhost")
		{
			this.Host = "127.0.0.1";
		}
		// Retries are off until a caller sets RetryTimeout, so the pre-login calls fail fast.
		this.RetryTimeout = 0;
		serverEnvironmentInfo = new EnvironmentInfo();
		serverEnvironmentInfo.ProductType = ProductType.Server;
		if (this.protocol == ConnectionProtocol.Tcp)
		{
			pool = new Queue<SecureRpcConnection>();
			return;
		}
		if (this.protocol == ConnectionProtocol.Https)
		{
			httpConnectionGroups = new Queue<string>();
			httpUrlAnonymous = hostAndPort.TrimEnd('/') + "/rpc/";
			// HTTPS targets are assumed to be the service-provider edition until
			// AuthenticateAndInitialize reads the real environment info.
			serverEnvironmentInfo.ProductType = ProductType.ServiceProviderEdition;
		}
	}

	private void InternalSetProtocolHostPortInstance(string hostAndPort)
	{
		this.OriginalHostAndPort = hostAndPort;
		if (hostAndPort.StartsWith(HttpsProtocolPrefix, StringComparison.OrdinalIgnoreCase))
		{
			this.protocol = ConnectionProtocol.Https;
			var uri = new Uri(hostAndPort);
			this.Host = uri.Host;
			this.Port = uri.Port;
			return;
		}
		this.protocol = ConnectionProtocol.Tcp;
		var hostPort = HostPort.Parse(hostAndPort, AppInfo.GetServerDefaultPort(), HostPort.ParseMode.Legacy);
		this.Host = hostPort.Host;
		this.Port = hostPort.Port;
	}
	#endregion Construction

	/// <summary>
	/// This only does an authentication precheck. Trust the returned authentication type
	/// only if no exception is thrown. This is crucial for the authentication procedure
	/// because it prevents downgrade attacks
	///	where administratively disabled types might get accepted by the client.
	/// </summary>
	public static AuthenticationSession AuthenticationTypePrecheck(string hostAndPort, string userName, bool useInitialCertificateRevocationCheck)
	{
		AuthenticationSession response = null;
		using (var conn = new RpcSessionClient(hostAndPort, userName, useInitialCertificateRevocationCheck))
		{
			conn.RemoteCertificateValidationCallback = CertificateVerifierFactory.GetRemoteCertificateValidationCallback(); // Can be overridden at caller site.

			if (conn.protocol == ConnectionProtocol.Tcp)
			{
				conn.TcpDispatchInternal((conn2) =>
				{
					response = conn2.DoCreateAuthenticationSession(MSEnv.AppVersion, ref userName, Thread.CurrentThread.CurrentCulture.Name, Thread.CurrentThread.CurrentUICulture.Name, GetUserAgent(), System.Environment.MachineName, ClientType.Client);
				});
			}
			else // protocol == ConnectionProtocol.Https
			{
				response = conn.HttpCreateAuthenticationSession(MSEnv.AppVersion, ref userName, Thread.CurrentThread.CurrentCulture.Name, Thread.CurrentThread.CurrentUICulture.Name, GetUserAgent(), System.Environment.MachineName, ClientType.Client);
			}

			return response;
		}
	}

	public static MSBinaryString AuthenticateOpenIDConnect(string hostAndPort, AuthenticationSession createSessionResponse, bool useInitialCertificateRevocationCheck, out string? username)
	{
		SessionStateRecord? response = null;
		username = null;
		if (createSessionResponse.AuthenticationType != AuthenticationSource.OpenIDConnect)
			throw new ArgumentException("Only 'OpenIDConnect' AuthenticationSessionType allowed here.", nameof(createSessionResponse));
		using (var conn = new RpcSessionClient(hostAndPort, createSessionResponse.Username, useInitialCertificateRevocationCheck))
		{
			conn.RemoteCertificateValidationCallback = CertificateVerifierFactory.GetRemoteCertificateValidationCallback(); // Can be overridden at caller site.

			// Polls every 500 ms until the server leaves the in-progress state; any state other
			// than authenticated or in progress fails, and so does passing ValidUntil.
			do
			{
				Thread.Sleep(500);

				if (createSessionResponse.ValidUntil < DateTime.UtcNow)
				{
					throw new ServerLoginFailedException();
				}

				if (conn.protocol == ConnectionProtocol.Tcp)
				{
					conn.TcpDispatchInternal((conn2) =>
					{
						response = conn2.DoGetAuthenticationSessionState(createSessionResponse.OpenIDState!.SessionId);
					});
				}
				else // protocol == ConnectionProtocol.Https
				{
					response = conn.HttpGetAuthenticationSessionState(createSessionResponse.OpenIDState!.SessionId);
				}

				if (EnumExtensions.In(response.State, new[] { OpenIdLoginState.OpenIDAuthenticated, OpenIdLoginState.OpenIDConnectInProgress }) == false)
					throw new ServerLoginFailedException();
			}
			while (response.State == OpenIdLoginState.OpenIDConnectInProgress);

			username = response.UserName;
			return response.SessionID.Value;
		}
	}

	private AuthenticationSession? HttpCreateAuthenticationSession(string clientVersion, ref string userName, string clientCulture, string clientUICulture,
		string userAgent, string machineName, ClientType sessionContext)
	{
		using (var requestBodyMS = new MemoryStream())
		{
			using (var writer = new BinaryWriter(requestBodyMS, Encoding.UTF8, true))
			{
				writer.Write((byte)2);
				var createAuthenticationSessionRequest = new ClientInfo
				{
					ClientCulture = clientCulture,
					ClientUICulture = clientUICulture,
					ClientVersion = clientVersion,
					MachineName = machineName,
					UserAgent = userAgent,
					Username = userName,
					SessionContext = sessionContext
				};

				createAuthenticationSessionRequest.Serialize(writer);
				writer.Flush();
			}

			// The revocation setting is process-wide through ServicePointManager, so it is set
			// only for this request and always restored in finally.
			var oldCheckCertificateRevocationList = ServicePointManager.CheckCertificateRevocationList;
			ServicePointManager.CheckCertificateRevocationList = this.useInitialCertificateRevocationCheck;
			try
			{
				using (var response = HttpSendInternal(requestBodyMS))
				using (var reader = new BinaryReader(response, Encoding.UTF8, true))
				{
					var precheckResponse = AuthenticationSession.Deserialize(reader);
					// A missing session with no exception is returned as-is, so callers must check
					// SessionCreated.
					if (precheckResponse.SessionCreated == false && precheckResponse.LoginException != null)
					{
						throw precheckResponse.LoginException;
					}
					return precheckResponse;
				}
			}
			finally
			{
				ServicePointManager.CheckCertificateRevocationList = oldCheckCertificateRevocationList;
			}
		}
	}

	private SessionStateRecord HttpGetAuthenticationSessionState(MSBinaryString sessionId)
	{
		using (var requestBodyMS = new MemoryStream())
		{
			using (var writer = new BinaryWriter(requestBodyMS, Encoding.UTF8, true))
			{
				writer.Write((byte)3);
				BinaryWriteHelper.MSWriteBinaryString(writer, sessionId);
				writer.Flush();
			}

			using (var responseBodyMS = HttpSendInternal(requestBodyMS))
			using (var reader = new BinaryReader(responseBodyMS))
			{
				return SessionStateRecord.Deserialize(reader);
			}
		}
	}

	/// <summary>
	/// Use this constructor each client connection to relogin. If this server connection fails because
	/// of session timeout only reacquire the session by logging in the user again.
	/// </summary>
	public RpcSessionClient(string hostAndPort, MSBinaryString sessionId, string userName, bool useInitialCertificateRevocationCheck, AuthenticationMethod origin, CultureInfo overrideCulture = null)
	{
		Initialize(hostAndPort, useInitialCertificateRevocationCheck, overrideCulture);
		this.sessionID = sessionId;
		this.userName = userName;
		this.UsedAuthentication = origin;
		this.keepAliveTimer = new Timer(KeepAliveTimerCallBack, null, RpcSessionClient.keepAliveDueTime, RpcSessionClient.keepAliveInterval);
	}

	public override void Dispose()
	{
		DisposeHelper.SafeDisposeAndNull(ref keepAliveTimer);

		// Connection groups are closed by name on the shared service point; without that, the
		// keep-alive HTTP connections would outlive this client.
		if (httpConnectionGroups != null)
		{
			lock (httpConnectionGroups)
			{
				foreach (var connectionGroup in httpConnectionGroups)
				{
					if (this.httpUrlAnonymous != null)
					{
						ServicePointManager.FindServicePoint(this.httpUrlAnonymous, null).CloseConnectionGroup(connectionGroup);
					}
				}
			}

			httpConnectionGroups = null;
			httpUrlAnonymous = null;
		}

		if (pool != null)
		{
			this.TcpDisconnectAllInPool();
		}
	}

	#region Types
	private enum ConnectionProtocol { Tcp, Https };
	#endregion Types

	#region Statuc methods for password authentication
	/// <summary>
	/// This method authenticated an admin with a password we passed and initializes the SessionID
	/// field if everything was fine.
	/// </summary>
	public static MSBinaryString PasswordAuthentication(string hostAndPort, ref string userName, string password,
		bool useInitialCertificateRevocationCheck, string trustedDeviceToken, out bool mfaCodeRequired, out string mfaSecret)
	{
		MSBinaryString? sessionID = null;
		var outUser = userName;
		var outMfaCodeRequired = true;
		string? outMfaSecret = null;

		using (var conn = new RpcSessionClient(hostAndPort, userName, useInitialCertificateRevocationCheck))
		{
			conn.RemoteCertificateValidationCallback = CertificateVerifierFactory.GetRemoteCertificateValidationCallback(); // Can be overridden at caller site.

			if (conn.protocol == ConnectionProtocol.Tcp)
			{
				conn.TcpDispatchInternal((conn2) =>
				{
					sessionID = conn2.DoFastRpcLogin(MSEnv.AppVersion, ref outUser, Thread.CurrentThread.CurrentCulture.Name, Thread.CurrentThread.CurrentUICulture.Name, GetUserAgent(), System.Environment.MachineName, trustedDeviceToken, out outMfaCodeRequired, out outMfaSecret, password);
				});
			}
			else // protocol == ConnectionProtocol.Https
			{
				sessionID = conn.HttpLogin(ref outUser, Thread.CurrentThread.CurrentCulture.Name, Thread.CurrentThread.CurrentUICulture.Name, GetUserAgent(), System.Environment.MachineName, trustedDeviceToken, out outMfaCodeRequired, out outMfaSecret, password);
			}

			if (sessionID == null)
			{
				throw new ServerLoginFailedException();
			}
			userName = outUser;

			mfaCodeRequired = outMfaCodeRequired;
			mfaSecret = outMfaSecret;
			return sessionID.Value;
		}
	}
	#endregion Static methods for password authentication

	#region Static methods for Windows authentication
	/// <summary>
	/// Authenticates the user via its current Windows credentials and initializes the field SessionID on success.
	/// </summary>
	public static MSBinaryString WindowsAuthentication(string hostAndPort, ref string userName)
	{
		MSBinaryString? sessionID = null;
		var outUser = userName;

		using (var conn = new RpcSessionClient(hostAndPort, true))
		{
			// ProductType is ServiceProviderEdition only for HTTPS, which the constructor already
			// rejected, so this second check stays in place as a safeguard.
			if (conn.ProductType == ProductType.ServiceProviderEdition)
			{
				//We cannot authenticate clients in a cloud environment with Windows authentication since this requires a SPN for
				//the Kerberos authentication. Kerberos is not working on most cloudservices for us, and we do not want to require
				//use to register SPNs for each cloud service user.
				throw new NotSupportedException(); //This is already catched a layer above, but we keep it here to be save.
			}

			conn.RemoteCertificateValidationCallback = CertificateVerifierFactory.GetRemoteCertificateValidationCallback(); // Can be overridden at caller site.

			conn.TcpDispatchInternal((conn2) =>
			{
				conn2.DoAuthenticate(); // Authenticates using Windows integrated authentication.
				sessionID = conn2.DoFastRpcLogin(MSEnv.AppVersion, ref outUser, Thread.CurrentThread.CurrentCulture.Name, Thread.CurrentThread.CurrentUICulture.Name, GetUserAgent(), System.Environment.MachineName, null, out _, out _, null);
			});
		}

		if (sessionID == null)
		{
			throw new ServerLoginFailedException();
		}
		userName = outUser;

		return sessionID.Value;
	}
	#endregion

	public bool UnlockSessionWithMfaCode(string mfaCode, bool requestTrustedDeviceToken, out string? trustedDeviceToken)
	{
		// MFA unlock needs the session from a password login; there is nothing to unlock without
		// one.
		if (sessionID == null)
		{
			throw new ServerLoginFailedException();
		}

		var success = false;
		string? outTrustedDeviceToken = null;

		if (protocol == ConnectionProtocol.Tcp)
		{
			TcpDispatchInternal((conn2) =>
			{
				success = conn2.UnlockSessionWithMfaCode(sessionID!.Value, mfaCode, requestTrustedDeviceToken, out outTrustedDeviceToken);
			});
		}
		else // protocol == ConnectionProtocol.Https
		{
			success = HttpUnlockSessionWithMfaCode(sessionID!.Value, mfaCode, requestTrustedDeviceToken, out outTrustedDeviceToken);
		}

		trustedDeviceToken = outTrustedDeviceToken;
		return success;
	}

	#region Common things for both authentications
	public void AuthenticateAndInitialize()
	{
		serverEnvironmentInfo = Intf.ServerGetEnvironmentInfo();
		// Once the session works, later TCP connections skip the initial revocation check.
		useInitialCertificateRevocationCheck = false;
	}

	public override string UserName => this.userName!;
	public override ProductType ProductType => this.serverEnvironmentInfo!.ProductType;

	public override EnvironmentInfo ServerEnvironmentInfo => this.serverEnvironmentInfo!;

	#region Validation callback
	/// <remarks>
	/// This property must be set to a valid value before authentication.
	/// </remarks>
	public System.Net.Security.RemoteCertificateValidationCallback RemoteCertificateValidationCallback
	{
		get { return (this.remoteCertificateValidationCallback); }
		set { this.remoteCertificateValidationCallback = value; }
	}
	#endregion Validation callback

	#region OverrideClientVersion
	/// <summary>
	/// Optional. This property must be set just after construction, or just before
	/// authentication if needed.
	/// </summary>
	public string? OverrideClientVersion
	{
		set { this.overrideClientVersion = value; }
		get { return (this.overrideClientVersion); }
	}
	#endregion OverrideClientVersion

	public override UserRights UserEffectiveRights
	{
		get
		{
			// Admins get UserRights.All from their login status alone, without looking at stored
			// rights.
			if (UserInfo.IsAdmin == false)
			{
				return UserInfo.Rights;
			}
			// Admins always have full rights which are explicitly stored in their
			// user information which we might get by calling Intf.GetUserInfo().
			// We assume just by login status that an admin has all rights.
			return UserRights.All;
		}
	}

	/// <remarks>
	/// Time in seconds during which a failed connection or session create attempt
	/// is retried.
	/// </remarks>
	public int RetryTimeout { set => this.retryTimeout = value; get => this.retryTimeout; }
	#endregion Instance properties

	#region RPC support
	#region Implementations of abstract methods from SimpleRemoting.ClientConnBase
	protected override Stream Dispatch(string method, Stream requestStream)
	{
		// The first attempt uses the cached session; on a login failure a new session is forced
		// once and the call repeated a single time, so a second failure reaches the caller.
		var sessionID = this.SessionIDNeeded(false);

		try
		{
			// Call a method with the current session ID
			return this.DispatchInternal(sessionID, method, requestStream);
		}
		catch (ServerLoginFailedException)
		{
			// Our session ID is invalid most likely because the session expired
			// So we log in again
			sessionID = this.SessionIDNeeded(true);
			return this.DispatchInternal(sessionID, method, requestStream);
		}
	}
	#endregion Implementations of abstract methods from SimpleRemoting.ClientConnBase

	#region Private methods
	private Stream DispatchInternal(MSBinaryString sessionID, string method, Stream requestStream)
	{
		//And it returns a stream with the return value and the 'input' (out and ref) parameters.
		var outputBufferStream = new MSMemoryStream();
		try
		{
			if (this.protocol == ConnectionProtocol.Tcp)
			{
				this.TcpDispatch(sessionID, method, requestStream, outputBufferStream);
			}
			else // protocol == ConnectionProtocol.Https
			{
				this.HttpDispatch(sessionID, method, requestStream, outputBufferStream);
			}
			base.OnReconnected();
			outputBufferStream.Seek(0, SeekOrigin.Begin);
			return (outputBufferStream);
		}
		catch
		{
			// The partly filled buffer is released on any failure; on success the caller owns the
			// rewound stream.
			DisposeHelper.DisposeAndNull(ref outputBufferStream);
			throw;
		}
	}

	private MSBinaryString SessionIDNeeded(bool forceNew)
	{
		lock (this.sessionIDLock)
		{
			// Callers serialize on sessionIDLock, so only one thread logs in again while the rest
			// reuse the result.
			if (!forceNew && sessionID != null)
			{
				return sessionID.Value;
			}
			// Only Windows sessions can be renewed without user input; other methods throw so the
			// caller can prompt for credentials again.
			if (this.UsedAuthentication != AuthenticationMethod.Windows)
			{
				throw new ServerLoginFailedException();
			}
			// The old session is cleared before login, so a failed login leaves no stale ID
			// behind.
			sessionID = null;
			var clientVersion = this.OverrideClientVersion ?? MSEnv.AppVersion;
			var userAgent = GetUserAgent();
			string? loginUserName = null;
			var currentCulture = this.overrideCulture ?? Thread.CurrentThread.CurrentCulture;
			var currentUICulture = this.overrideCulture ?? Thread.CurrentThread.CurrentUICulture;

			TcpDispatchInternal((conn) =>
			{
				sessionID = conn.DoFastRpcLogin(clientVersion, ref loginUserName, currentCulture.Name, currentUICulture.Name, userAgent, System.Environment.MachineName, null, out _, out _, null);
			});

			if (sessionID == null)
			{
				throw new ServerLoginFailedException();
			}
			userName = loginUserName;
			return sessionID.Value;
		}
	}

	private static string GetUserAgent()
	{
		if (AppInfo.Environment == 1)
		{
			return UserAgentPolicy.CommandLineClient + " " + MSEnv.AppVersion;
		}
		return UserAgentPolicy.Client + " " + MSEnv.AppVersion;
	}
	#endregion Private methods

	#region Methods relevant in Tcp context
	/// <param name="sessionID">The session ID for <paramref name="method"/></param>
	/// <param name="method">The name of the method to call.</param>
	/// <param name="requestStream">Serialized IN-parameters of the function.</param>
	/// <param name="responseStream">Serialized OUT-parameters and the return-value of the function.</param>
	private void TcpDispatch(MSBinaryString sessionID, string method, Stream requestStream, Stream responseStream)
	{
		TcpDispatchInternal((conn) =>
		{
			conn.DoFastRpc(sessionID, method, requestStream, responseStream); // Can throw ServerException, ServerLoginFailedException, IOException.
		});
	}

	/// <summary>
	/// Attempts to get a physical connection instance from the pool or (if not available in the pool) in otherwise creates a new instance.
	/// The action is then attempted to be executed. The action is retried in case of a disconnection (IOException).
	/// As soon as the action is completed the physical connection is put back into the pool.
	/// </summary>
	/// <param name="action"></param>
	/// <exception cref="ServerLoginFailedException"></exception>
	/// <exception cref="ServerException"></exception>
	/// <exception cref="IOException"></exception>
	private void TcpDispatchInternal(Action<SecureRpcConnection> action)
	{
		// The deadline is set once per call, so the total retry time is bounded, not each attempt.
		DateTime endRetryTime = DateTime.UtcNow.AddSeconds(this.RetryTimeout);
		while (true)
		{
			//Attempt to reuse an existing physical connection
			SecureRpcConnection? conn = null;
			lock (this.pool)
			{
				if (this.pool.Count != 0)
					conn = this.pool.Dequeue();
			}

			//Create a new physical connection in case it cannot be reused from the pool
			if (conn == null)
			{
				try
				{
					conn = new SecureRpcConnection(this.Host, this.Port, this.RemoteCertificateValidationCallback, this.useInitialCertificateRevocationCheck);

					// Special handling for new login sessions (if windows user and administrator are identical automatically login)
					if (this.UsedAuthentication == AuthenticationMethod.Windows)
					{
						conn.DoAuthenticate();
					}
				}
				catch (SocketException e) // From the creation of the new physical connection
				{
					// File not found, no route to host, no such host is known, connection refused
					if (DateTime.UtcNow > endRetryTime)
					{
						throw;
					}
					// If the error is temporary we simply wait a few seconds and retry later
					this.InternalDisconnectedWaitFewSeconds(e);
					// Next round
					continue;
				}
			}

			try
			{
				action.Invoke(conn); // The desired action

				// Successful and finally complete
				break;
			}
			catch (System.IO.IOException e) // From action
			{
				// The connection is dropped before waiting so the finally block does not return a
				// dead socket to the pool.
				DisposeHelper.DisposeAndNull(ref conn);
				// Any IO problems resulting in a connected socket that cannot be used anymore
				if (DateTime.UtcNow > endRetryTime)
				{
					throw;
				}
				// If another (temporary) IOException is caught then most likely the server connection
				// timeout (the server only allows max 60s idle runtime for client TCP connections). We
				// simply reestablish the connection and retry calling the method.
				this.InternalDisconnectedWaitFewSeconds(e);
			}
			catch (ServerLoginFailedException) // From action
			{
				// Login failures pass through without retry so Dispatch can acquire a new session
				// and call again.
				throw;
			}
			catch (ServerException) // From action
			{
				// ServerExceptions are never retries since a correct connection is already established (API/Operational exceptions).
				throw;
			}
			catch (Exception) // From action
			{
				DisposeHelper.DisposeAndNull(ref conn);
				// An unknown (internal) exception never indicate problematic usage bahavior.
				// Let's not wait and retry several times.
				throw;
			}
			finally
			{
				// Only connections that survived the action go back into the pool; broken ones
				// were disposed and set to null in the catch blocks, so they are never reused.
				if (conn != null) // If the connection wasn't disposed already
				{
					lock (this.pool)
					{
						this.pool.Enqueue(conn);
						conn = null;
					}
				}
			}
		}
	}

	/// <summary>
	/// Puts the client connection object to disconnected state (raising the event OnDisconnected) and waits some seconds. After that the method simply returns and retries can be attempted.
	/// If the reconnect is supposed to be terminated then the exception given in the parameter <paramref name="ex"/> willbe thrown.
	/// Callers are supposed to catch the exceptions that can be returned by this method and finally put the connection into a correct and usable state.
	/// </summary>
	private void InternalDisconnectedWaitFewSeconds(Exception ex)
	{
		base.OnDisconnected();
		// Ten steps of 500 ms make about a 5-second wait, checking TerminateReconnect every half
		// second so a cancel rethrows the original exception with its stack trace.
		for (int i = 0; i < 10; i++)
		{
			if (base.TerminateReconnect)
			{
				ExceptionFormatter.PreserveStackTraceBeforeRethrow(ex);
				throw (ex);
			}
			Thread.Sleep(500);
		}
		// and retry
	}

	public void TcpDisconnectAllInPool()
	{
		lock (this.pool)
		{
			while (this.pool.Count != 0)
			{
				var conn = this.pool.Dequeue();
				try
				{
					conn.Dispose();
				}
				catch
				{
				} //Dispose() isn't supposed to throw exceptions
			}
		}
	}
	#endregion Methods relevant in Tcp context

	#region Methods relevant in Http context
	private string AcquireHttpConnectionGroup()
	{
		// Pooled group names are reused; when none is free a fresh GUID makes a new group and so a
		// separate set of connections.
		lock (httpConnectionGroups!)
		{
			if (httpConnectionGroups.Count > 0)
			{
				return httpConnectionGroups.Dequeue();
			}
		}
		return System.Guid.NewGuid().ToString();
	}

	private void ReleaseHttpConnectionGroup(string group)
	{
		lock (httpConnectionGroups!)
		{
			httpConnectionGroups.Enqueue(group);
		}
	}

	/// <summary>
	/// The requestStream must contain one invoke message. If successful the returned
	/// memory stream contains the Invoke response message.
	/// </summary>
	private MSMemoryStream HttpSendInternal(Stream requestBodyStream) // requestBodyStream is disposed by caller
	{
		var endRetryTime = DateTime.UtcNow.AddSeconds(this.RetryTimeout);
		while (true)
		{
			try
			{
				// -------------------
				// Prepare the request
				requestBodyStream.Seek(0, SeekOrigin.Begin);
				// The SHA1 of the whole request body goes into the header so the server can check
				// integrity; the body stream must be positioned at 0 first, and it is rewound
				// again before sending.
				var hash = new SHA1CryptoServiceProvider().ComputeHash(requestBodyStream);
				using (var requestHeaderMs = new MemoryStream())
				{
					using (var writer = new BinaryWriter(requestHeaderMs, Encoding.UTF8, true))
					{
						BinaryStreamHelper.WriteSignature(writer, "RalviRioRpcOverHttpRequest1");
						writer.Write(hash);
						writer.Flush();
					}

					HttpWebRequest request;
					request = (HttpWebRequest)WebRequest.Create(this.httpUrlAnonymous);
					ServerCertificateCallbacks.RegisterServerCertificateValidationCallback(request, this.RemoteCertificateValidationCallback);

					try
					{
						request.ConnectionGroupName = AcquireHttpConnectionGroup();

						try
						{
							// We simply send all data concatenated in a non-chunked format
							request.Method = "POST";
							request.ContentType = "application/octet-stream";
							request.AllowWriteStreamBuffering = false; //Defaults to true which results in using massive amounts of memory when sending large requests. The response is not affected by this property and is always buffered.
							// Buffering is off, so the exact length must be known in advance:
							// header plus body, sent as one non-chunked stream.
							request.ContentLength = requestHeaderMs.Length + requestBodyStream.Length;
							request.UseDefaultCredentials = false;
							request.PreAuthenticate = false;
							request.UnsafeAuthenticatedConnectionSharing = false;
							request.Proxy = null; // No proxy
							request.Timeout = 100000;
							// Send the client version
							request.Headers.Add("X-MS-Client-Version", MSEnv.AppVersion);

							// ------------------------------------
							// Send everything in one HTTP request.
							using (var httpRequestStream = request.GetRequestStreamWithTimeout())
							{
								requestHeaderMs.Seek(0, SeekOrigin.Begin);
								requestBodyStream.Seek(0, SeekOrigin.Begin);
								StreamUtil.CopyToEnd(new ConcatenatedStream(requestHeaderMs.Length + requestBodyStream.Length, new Stream[] { requestHeaderMs, requestBodyStream }), httpRequestStream);
							}

							// --------------------------------------
							// Evaluate the HTTP return code (throws)
							using (var response = (HttpWebResponse)request.GetResponseWithTimeout())
							{
								if (response.ContentType != "application/octet-stream")
								{
									throw new IOException("Unexpected HTTP response content type " + response.ContentType);
								}

								// ----------------------
								// Evaluate the response
								using (var responseBodyStream = response.GetResponseStream())
								using (var reader = new BinaryReader(responseBodyStream, Encoding.UTF8, true))
								{
									byte[] headerBytes;
									// Intro signature 1 may repeat any number of times before the
									// real response; the loop skips all of them and then requires
									// signature 2.
									do
									{
										headerBytes = reader.ReadBytes(ProtocolConstants.ResponseIntroSignature1.Length);
									}
									while (HexConverter.Compare(headerBytes, ProtocolConstants.ResponseIntroSignature1));
									if (!HexConverter.Compare(headerBytes, ProtocolConstants.ResponseIntroSignature2))
									{
										throw new IOException("Unexpected HTTP response.");
									}
									// ---------------------
									if (reader.ReadByte() != 0)
									{
										throw new IOException("Internal server error.");
									}
									// ---------------------
									BinaryStreamHelper.RequireSignature(reader, "RalviRioRpcOverHttpResponse1");
									long actualLength = reader.ReadInt64();
									// Twenty bytes is the SHA1 digest size; the buffered body is
									// hashed and compared against it before the caller may read
									// it.
									var serverSentHash = reader.ReadBytes(20);
									var buffer = new MSMemoryStream(actualLength);
									try
									{
										StreamUtil.CopyToEnd(responseBodyStream, buffer);
										buffer.Seek(0, SeekOrigin.Begin);
										if (!HexConverter.Compare(new SHA1CryptoServiceProvider().ComputeHash(buffer), serverSentHash))
										{
											throw new IOException("SHA1 hash mismatch in data received from server.");
										}
										buffer.Seek(0, SeekOrigin.Begin);
										return buffer;
									}
									catch
									{
										DisposeHelper.DisposeAndNull(ref buffer);
										throw;
									}
								}
							}
						} //try
						finally
						{
							// The connection group is always handed back, even on failure, so a
							// later request can reuse it and Dispose can close it.
							ReleaseHttpConnectionGroup(request.ConnectionGroupName);
						}
					} //try
					finally
					{
						ServerCertificateCallbacks.UnregisterServerCertificateValidationCallback(request);
					}
				} //using (MemoryStream requestHeaderMs = new MemoryStream())
			} // try
			catch (WebException e)
			{
				// If a certificate verification failed then we pass that very exception to our caller.
				if (CertificateVerifierFactory.LastCaughtCertificateValidationException != null)
				{
					throw CertificateVerifierFactory.LastCaughtCertificateValidationException;
				}
				if (e.Status == WebExceptionStatus.ProtocolError)
				{
					var resp = e.Response as HttpWebResponse;
					if (resp != null)
					{
						// 401 and 412 are never retried; all other WebExceptions are retried until
						// the retry time has passed.
						if (resp.StatusCode == HttpStatusCode.Unauthorized)
						{
							// In this case we don't want to retry because the server answered and will answer a 'Retry-After' anyway
							throw;
						}
						//We will explicitly not retry if the precondition failed because of a version mismatch between
						//the client and server (i.e. 'Precondition Failed' and vesion mismatch)
						if (resp.StatusCode == HttpStatusCode.PreconditionFailed)
						{
							var serverVersion = StringUtil.Normalize(resp.Headers["X-MS-Server-Version"]);
							if (serverVersion != null)
							{
								throw new Exception("The version of the client (" + MSEnv.AppVersion + ") is incompatible with the version of the server (" + serverVersion + ").");
							}
							throw;
						}
					}
				}
				// In all other cases we retry until RetryTimeout is exceeded
				if (DateTime.UtcNow > endRetryTime)
				{
					throw;
				}
				this.InternalDisconnectedWaitFewSeconds(e);
			}
		} // while
	}

	private MSBinaryString? HttpLogin(ref string userName, string clientCulture, string clientUICulture,
		string userAgent, string machineName, string trustedDeviceToken, out bool mfaCodeRequired, out string? mfaSecret, string password = null)
	{
		mfaCodeRequired = true;
		mfaSecret = null;

		using (var requestBodyMS = new MemoryStream())
		{
			using (var writer = new BinaryWriter(requestBodyMS, Encoding.UTF8, true))
			{
				// The first byte picks the request kind: 0 login, 1 invoke, 2 create session, 3
				// session state, 4 MFA unlock.
				writer.Write((byte)0);
				BinaryStreamHelper.WriteSignature(writer, "HLRQ1");
				BinaryWriteHelper.MSWriteSafeShortString(writer, userName);
				BinaryWriteHelper.MSWriteSafeShortString(writer, password);
				BinaryWriteHelper.MSWriteString(writer, trustedDeviceToken);
				BinaryWriteHelper.MSWriteSafeShortString(writer, clientCulture);
				BinaryWriteHelper.MSWriteSafeShortString(writer, clientUICulture);
				BinaryWriteHelper.MSWriteSafeShortString(writer, userAgent);
				BinaryWriteHelper.MSWriteSafeShortString(writer, machineName);
				writer.Flush();
			}

			using (var responseBodyMS = HttpSendInternal(requestBodyMS))
			using (var reader = new BinaryReader(responseBodyMS, Encoding.UTF8, true))
			{
				var loginResponse = MfaLoginResult.Deserialize(reader);
				if (loginResponse.LoginSucceeded)
				{
					userName = loginResponse.UserName!;
					mfaCodeRequired = loginResponse.MfaCodeRequired;
					mfaSecret = loginResponse.MFASecret;
					return loginResponse.SessionID;
				}
				if (loginResponse.LoginException != null)
				{
					throw loginResponse.LoginException;
				}
			}

			// Null means the login failed without a server exception; PasswordAuthentication turns
			// that into ServerLoginFailedException.
			return null;
		}
	}

	private bool HttpUnlockSessionWithMfaCode(MSBinaryString sessionID, string mfaCode, bool requestTrustedDeviceToken, out string? trustedDeviceToken)
	{
		using (var requestBodyMS = new MemoryStream())
		{
			using (var writer = new BinaryWriter(requestBodyMS, Encoding.UTF8, true))
			{
				writer.Write((byte)4);
				BinaryStreamHelper.WriteSignature(writer, "HUSR1");
				BinaryWriteHelper.MSWriteSafeShortString(writer, sessionID.ToString());
				BinaryWriteHelper.MSWriteSafeShortString(writer, mfaCode);
				writer.Write(requestTrustedDeviceToken);
				writer.Flush();
			}

			using (var responseBodyMS = HttpSendInternal(requestBodyMS))
			using (var reader = new BinaryReader(responseBodyMS, Encoding.UTF8, true))
			{
				var success = reader.ReadBoolean();
				trustedDeviceToken = BinaryReadHelper.MSReadString(reader);
				return success;
			}
		}
	}

	private void HttpDispatch(MSBinaryString sessionID, string method, Stream requestStream, Stream responseStream)
	{
		// Only medium sized requests are compressed
		var compress = requestStream.Length >= 1024 && requestStream.Length <= 104857600;
		using (var requestBodyMS = new MSMemoryStream())
		{
			using (var writer = new BinaryWriter(requestBodyMS, Encoding.UTF8, true))
			{
				writer.Write((byte)1);
				BinaryStreamHelper.WriteSignature(writer, "HREQ1");
				BinaryWriteHelper.MSWriteBinaryString(writer, sessionID);
				BinaryWriteHelper.MSWriteSafeShortString(writer, method);
				writer.Write((byte)(compress ? 1 : 0));
				writer.Flush();
			}

			requestStream.Seek(0, SeekOrigin.Begin);
			if (compress)
			{
				// The gzip stream leaves the target open and must be disposed before sending so
				// its final block reaches requestBodyMS.
				using (var gzip = new GZipStream(requestBodyMS, CompressionMode.Compress, true))
				{
					StreamUtil.CopyToEnd(requestStream, gzip);
				}
			}
			else
			{
				StreamUtil.CopyToEnd(requestStream, requestBodyMS);
			}

			using (var responseBodyMS = HttpSendInternal(requestBodyMS))
			using (var reader = new BinaryReader(responseBodyMS, Encoding.UTF8, true))
			{
				BinaryStreamHelper.RequireSignature(reader, "HRES1");
				var responseCode = reader.ReadByte();
				// Response code 1 becomes ServerLoginFailedException so Dispatch re-logs in; any
				// other non-zero code is treated as a transport error.
				if (responseCode == 1)
				{
					throw new ServerLoginFailedException();
				}
				if (responseCode != 0)
				{
					throw new IOException("Unexpected invoke response code received from server.");
				}

				// Compression byte 0 means raw and 1 means gzip; any other value is rejected
				// instead of being read as data.
				var compression = reader.ReadByte();
				if (compression == 1)
				{
					using (var gzip = new GZipStream(responseBodyMS, CompressionMode.Decompress))
					{
						StreamUtil.CopyToEnd(gzip, responseStream);
					}
					return;
				}
				if (compression == 0)
				{
					StreamUtil.CopyToEnd(responseBodyMS, responseStream);
					return;
				}
				throw new IOException("Unexpected compression information received from server.");
			}
		}
	}
	#endregion Methods relevant in Http context
	#endregion RPC support

	#region Instance fields
	private ConnectionProtocol protocol;
	private string? originalHostAndPort;
	private string? host;
	private int port;
	private string? userName;
	private volatile EnvironmentInfo? serverEnvironmentInfo;
	private System.Net.Security.RemoteCertificateValidationCallback? remoteCertificateValidationCallback;
	private string? overrideClientVersion;
	private int retryTimeout;
	private CultureInfo? overrideCulture;

	private Queue<SecureRpcConnection> pool;
	//For HTTP mode the following two variables are used:
	private string? httpUrlAnonymous;
	private Queue<string>? httpConnectionGroups;

	private MSBinaryString? sessionID;

	private Timer keepAliveTimer;
	private bool keepAliveTimerCallBackRunning;
	#endregion Instance fields

	#region Instance properties
	/// <remarks>
	/// This field is exactly equal to the string given to the constructor. Unlike
	/// the property 'Host' which extracts only the host name without the port.
	/// </remarks>
	public string OriginalHostAndPort { get => this.originalHostAndPort!; private set => this.originalHostAndPort = value; }
	public string Host { get => this.host!; private set => this.host = value; }
	public int Port { get => this.port; private set => this.port = value; }
	public string ConnectedTo
	{
		get
		{
			string result = this.Host;
			if (string.IsNullOrEmpty(this.ServerEnvironmentInfo?.CloudInstanceID) == false)
			{
				result += "/" + this.ServerEnvironmentInfo.CloudInstanceID;
			}
			return (result);
		}
	}
	#endregion Instance properties
}
