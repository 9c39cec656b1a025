/*
 * Holds the session's shared state and its keep-alive timer callback. The constructors that take
 * an existing session ID start the timer. While a session ID exists, the callback pings the server
 * under sessionIDLock, so a ping never overlaps a login in SessionIDNeeded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Compression;
using System.Net.Security;
using System.Security.Cryptography;
using System.Threading;
using System.Web;
using RalviRio.Common;
using RalviRio.Common.Interfaces;
using RalviRio.Common.Types;
using RalviRio.Core;

internal sealed partial class RemoteServerSession : ServerConnectionBase
{
    public const string HttpsProtocolPrefix = "https://";

    private ProtocolKind protocol;
    private string userName;
    /// <summary>
    /// Marked volatile because AuthenticateAndInitialize replaces it while other threads may be
    /// reading it.
    /// </summary>
    private volatile ServerEnvironmentInfo serverEnvironmentInfo;
    private Queue<ServerConnection> pool;
    private string httpUrlAnonymous;
    private string httpUrlWindowsAuthentication;
    private Queue<string> httpConnectionGroups;
    private MSBinaryString? sessionID;
    private DateTime? sessionStartedAt;
    private int? maxSessionAge;
    private CultureInfo overrideCulture;
    private readonly object sessionIDLock = new object();

    private Timer keepAliveTimer;
    /// <summary>
    /// Milliseconds, used as both the first delay and the repeat period.
    /// </summary>
    const int keepAliveInterval = 60 * 1000;
    /// <summary>
    /// Makes a tick return at once while an earlier tick is still running.
    /// </summary>
    bool keepAliveTimerCallBackRunning;

    private bool useInitialCertificateRevocationCheck = true;

    /// <summary>
    /// Used only by the static login-flow helpers. It holds no session ID and cannot log in, so it
    /// is suitable only for their direct calls.
    /// </summary>
    private RemoteServerSession(string hostAndPort, string userName, bool useInitialCertificateRevocationCheck)
    {
        Initialize(hostAndPort, useInitialCertificateRevocationCheck, null, Thread.CurrentThread.CurrentCulture);
        this.sessionID = null;
        this.userName = userName;
        this.Password = null;
        this.Authentication = AuthenticationMode.ExternalSessionId;
    }

    /// <summary>
    /// The session ID is checked again inside the lock, because a login may have cleared it
    /// meanwhile. A login failure drops the ID and stops the timer. Any other error is ignored, and
    /// the next tick tries again.
    /// </summary>
    private void KeepAliveTimerCallBack(object state)
    {
        if (keepAliveTimerCallBackRunning)
        {
            return;
        }

        keepAliveTimerCallBackRunning = true;
        try
        {
            if (sessionID == null)
                return;

            lock (this.sessionIDLock)
            {
                try
                {
                    if (sessionID == null)
                        return;

                    Intf.SessionKeepAlive();
                }
                catch (ServerLoginFailedException)
                {
                    sessionID = null;
                    Disposables.SafeDisposeAndNull(ref keepAliveTimer);
                }
                catch
                {
                }
            }
        }
        finally
        {
            keepAliveTimerCallBackRunning = false;
        }
    }
}
