/// <summary>
/// Declares the remote session entry points. A login returns a nullable session ID and out flags
/// for MFA, which UnlockSessionWithMfaCode completes. SessionInvoke then runs IAdminApi actions
/// against that ID, or SessionInvokeRaw passes a method name and streams. Members for OpenID
/// sign-in are also keyed by session ID.
/// </summary>
internal interface IRemoteSessionApi
{
	/// <summary>
	/// userName is passed by ref, so the implementation may assign it; callers read it back after
	/// login.
	/// </summary>
	System.Nullable<RalviRio.Core.MSBinaryString> SessionLogin(ClientEndpoint remoteInfo, ref string userName, string password, string clientCulture, string clientUICulture, string userAgent, string machineName, string trustedDeviceToken, out bool mfaCodeRequired, out string mfaSecret);

	bool UnlockSessionWithMfaCode(ClientEndpoint remoteInfo, RalviRio.Core.MSBinaryString sessionID, string mfaCode, bool requestTrustedDeviceToken, out string trustedDeviceToken);

	void SessionInvoke(ClientEndpoint remoteInfo, RalviRio.Core.MSBinaryString sessionID, System.Action<IAdminApi> action);

	RalviRio.Core.MSMemoryStream SessionInvokeRaw(ClientEndpoint remoteInfo, RalviRio.Core.MSBinaryString sessionID, string method, RalviRio.Core.MSMemoryStream requestStream);

	bool LicenseIsValid
	{
		get;
	}

	RalviRio.Common.Types.ProductType ProductType
	{
		get;
	}

	string WebVersion
	{
		get;
	}

	BrandingInfo WebBranding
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
