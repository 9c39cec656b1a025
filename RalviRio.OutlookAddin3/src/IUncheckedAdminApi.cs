/// <summary>
/// Mirrors the login, MFA, SessionInvoke and OpenID members of IRemoteSessionApi. It adds store,
/// job, profile and cloud operations that take no session ID, unlike IAdminApi calls routed through
/// SessionInvoke. KeyManagement exposes a CryptoProvider.
/// </summary>
internal interface IUncheckedAdminApi
{
	/// <summary>
	/// options is a SessionLoginOptions flags value; for example ExternalAuthentication |
	/// DontExpire gives 1 + 2 = 3.
	/// </summary>
	System.Nullable<RalviRio.Core.MSBinaryString> SessionLogin(ClientEndpoint remoteInfo, ref string userName, string password, string clientCulture, string clientUICulture, string userAgent, string machineName, SessionLoginOptions options, string trustedDeviceToken, out bool mfaCodeRequired, out string mfaSecret);

	bool UnlockSessionWithMfaCode(ClientEndpoint remoteInfo, RalviRio.Core.MSBinaryString sessionID, string mfaCode, bool requestTrustedDeviceToken, out string trustedDeviceToken);

	void SessionInvoke(ClientEndpoint remoteInfo, RalviRio.Core.MSBinaryString sessionID, System.Action<IAdminApi> action);

	FolderMapping[] StoreGetFileListUnchecked(bool excludeIndex);

	/// <summary>
	/// Same shape as IAdminApi's StoreFreeze and StoreThaw, but called without a session.
	/// </summary>
	void StoreFreezeUnchecked(bool isLongRunning);

	void StoreThawUnchecked();

	void StoreKickOffUnchecked();

	void SessionLogoutUnchecked(RalviRio.Core.MSBinaryString sessionID);

	/// <summary>
	/// A null profileID is accepted by the signature, alongside a specific long ID.
	/// </summary>
	ProfileCollection ServerWorkerGetProfileListUnchecked(System.Nullable<long> profileID);

	InstanceServiceStatus CloudGetServiceStatus();

	void JobLogStarted(ScheduledJob job, System.DateTime startTime);

	/// <summary>
	/// Takes the same job and startTime as JobLogStarted, plus completeTime, a report, a terminal
	/// string and an int result.
	/// </summary>
	void JobLogCompleted(ScheduledJob job, System.DateTime startTime, System.DateTime completeTime, string report, string terminal, int result);

	System.Collections.Generic.IEnumerable<ScheduledJob> JobList();

	bool LicenseIsValid
	{
		get;
	}

	RalviRio.Common.Types.ProductType ProductType
	{
		get;
	}

	CryptoProvider KeyManagement
	{
		get;
	}

	AuthenticationSession AuthenticationSessionCreate(ClientEndpoint remoteInfo, ClientInfo request);

	WebAppRedirectResult AuthenticationSessionAuthenticateOpenID(RalviRio.Core.MSBinaryString sessionId, string code);

	WebAppRedirectResult AuthenticationSessionAuthenticateOpenID(RalviRio.Core.MSBinaryString sessionId, string idToken, string authorizationCode);

	WebAppRedirectResult AuthenticationSessionOpenIDFailed(RalviRio.Core.MSBinaryString sessionId, string error, string errorDescription);

	SessionStateRecord AuthenticationSessionState(RalviRio.Core.MSBinaryString sessionId, bool keepSession);

	string AuthenticationSessionGetProviderRedirect(SessionContextToken openIDState);

	AuthenticationSource UserGetAuthenticationType(string username);
}
