/// <summary>
/// Authentication step outcome holding a session identifier and an MFA secret, both given at
/// construction and read-only afterwards.
/// </summary>
internal sealed class MfaChallengeResult : AuthStepResult
{
	public string SessionId
	{
		get
		{
			return this.sessionId;
		}
	}

	public string MfaSecret
	{
		get
		{
			return this.mfaSecret;
		}
	}

	public MfaChallengeResult(string sessionId, string mfaSecret)
	{
		this.sessionId = sessionId;
		this.mfaSecret = mfaSecret;
	}

	private readonly string sessionId;

	private readonly string mfaSecret;
}
