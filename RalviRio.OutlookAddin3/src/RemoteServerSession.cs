/*
 * Carries out a login in two steps. AuthenticationTypePrecheck asks the server to create an
 * authentication session for a user and reports which authentication type applies. For OpenID
 * Connect, AuthenticateOpenIDConnect then polls that session every half second until it leaves the
 * in-progress state, and returns the resulting session ID. Each helper uses a short-lived instance
 * built by the private constructor, calls the transport directly without Dispatch, and disposes
 * the instance before returning.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using RalviRio.Common.Interfaces;
using RalviRio.Core;

internal sealed partial class RemoteServerSession
{
    /// <summary>
    /// The TCP path reuses the pooled-connection retry loop. Both paths send the thread's current
    /// cultures, the user agent and the machine name, and return whatever the server answered.
    /// </summary>
    public static CreateSessionResponse AuthenticationTypePrecheck(string hostAndPort, string userName, bool useInitialCertificateRevocationCheck)
    {
        CreateSessionResponse response = null;
        using (var conn = new RemoteServerSession(hostAndPort, userName, useInitialCertificateRevocationCheck))
        {
            conn.RemoteCertificateValidationCallback = RemoteCertificateValidationUtil.GetRemoteCertificateValidationCallback();
            if (conn.protocol == ProtocolKind.Tcp)
            {
                conn.TcpDispatchInternal((connection) =>
                {
                    response = connection.DoCreateAuthenticationSession(MSEnv.AppVersion, ref userName, Thread.CurrentThread.CurrentCulture.Name, Thread.CurrentThread.CurrentUICulture.Name, GetUserAgent(), Environment.MachineName, SessionContext.Client);
                });
            }
            else
            {
                response = conn.HttpCreateAuthenticationSession(MSEnv.AppVersion, ref userName, Thread.CurrentThread.CurrentCulture.Name, Thread.CurrentThread.CurrentUICulture.Name, GetUserAgent(), Environment.MachineName, SessionContext.Client);
            }
        }

        return response;
    }

    /// <summary>
    /// Only for <c>AuthenticationType.OpenIDConnect</c> sessions created via <see cref="AuthenticationTypePrecheck" />.
    /// </summary>
    public static MSBinaryString AuthenticateOpenIDConnect(string hostAndPort, CreateSessionResponse createSessionResponse, bool useInitialCertificateRevocationCheck, out string username)
    {
        // The out parameter is set first so it holds null when an exception leaves the method.
        username = null;
        if (createSessionResponse.AuthenticationType != AuthenticationType.OpenIDConnect)
            throw new ArgumentException("Only 'OpenIDConnect' AuthenticationSessionType allowed here.", "createSessionResponse");

        using (var conn = new RemoteServerSession(hostAndPort, createSessionResponse.Username, useInitialCertificateRevocationCheck))
        {
            conn.RemoteCertificateValidationCallback = RemoteCertificateValidationUtil.GetRemoteCertificateValidationCallback();

            SessionStateResponse response = null;
            do
            {
                Thread.Sleep(500);

                var vu = createSessionResponse.ValidUntil;
                if (vu.HasValue && vu.Value < DateTime.UtcNow)
                    throw new ServerLoginFailedException();

                if (conn.protocol == ProtocolKind.Tcp)
                {
                    conn.TcpDispatchInternal((connection) =>
                    {
                        response = connection.DoGetAuthenticationSessionState(createSessionResponse.OpenIDState.SessionId);
                    });
                }
                else
                {
                    response = conn.HttpGetAuthenticationSessionState(createSessionResponse.OpenIDState.SessionId);
                }

                // Any state other than authenticated or in progress ends the flow with
                // ServerLoginFailedException.
                if (response.State != AuthenticationState.OpenIDAuthenticated && response.State != AuthenticationState.OpenIDConnectInProgress)
                    throw new ServerLoginFailedException();
            }
            while (response.State == AuthenticationState.OpenIDConnectInProgress);

            username = response.UserName;
            return (MSBinaryString)response.SessionID;
        }
    }

    /// <summary>
    /// Sets the process-wide revocation-check setting to this instance's flag for the duration of
    /// the request and restores the previous value in finally, even if sending fails. It throws the
    /// server's login exception only when no session was created and one was supplied; otherwise
    /// the response is returned as is.
    /// </summary>
    private CreateSessionResponse HttpCreateAuthenticationSession(string clientVersion, ref string userName, string clientCulture, string clientUICulture, string userAgent, string machineName, SessionContext sessionContext)
    {
        using (var requestBodyStream = new MemoryStream())
        {
            using (var requestBodyWriter = new BinaryWriter(requestBodyStream, Encoding.UTF8, true))
            {
                requestBodyWriter.Write((byte)WebRpcRequestType.CreateAuthenticationSession);
                new CreateSessionRequest
                {
                    ClientCulture = clientCulture,
                    ClientUICulture = clientUICulture,
                    ClientVersion = clientVersion,
                    MachineName = machineName,
                    UserAgent = userAgent,
                    Username = userName,
                    SessionContext = sessionContext
                }.Serialize(requestBodyWriter);
                requestBodyWriter.Flush();
            }

            bool oldValue = ServicePointManager.CheckCertificateRevocationList;
            ServicePointManager.CheckCertificateRevocationList = this.useInitialCertificateRevocationCheck;

            try
            {
                using (var responseStream = HttpSendInternal(requestBodyStream, false))
                {
                    using (var responseReader = new BinaryReader(responseStream, Encoding.UTF8, true))
                    {
                        var deserializedResponse = CreateSessionResponse.Deserialize(responseReader);
                        if (!deserializedResponse.SessionCreated && deserializedResponse.LoginException != null)
                            throw deserializedResponse.LoginException;

                        return deserializedResponse;
                    }
                }
            }
            finally
            {
                ServicePointManager.CheckCertificateRevocationList = oldValue;
            }
        }
    }

    /// <summary>
    /// The request is a type byte followed by the authentication session ID; the reply is read back
    /// as a SessionStateResponse.
    /// </summary>
    private SessionStateResponse HttpGetAuthenticationSessionState(MSBinaryString sessionId)
    {
        using (var requestBodyStream = new MemoryStream())
        {
            using (var requestBodyWriter = new BinaryWriter(requestBodyStream, Encoding.UTF8, true))
            {
                requestBodyWriter.Write((byte)WebRpcRequestType.GetAuthenticationSessionState);
                requestBodyWriter.MSWriteBinaryString(sessionId);
                requestBodyWriter.Flush();
            }

            using (var responseStream = HttpSendInternal(requestBodyStream, false))
            {
                using (var responseReader = new BinaryReader(responseStream))
                {
                    return SessionStateResponse.Deserialize(responseReader);
                }
            }
        }
    }
}
