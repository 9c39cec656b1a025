/// <summary>
/// Authentication step outcome that holds only a session identifier, set at construction.
/// </summary>
internal sealed class SessionResult : AuthStepResult
{
	public string SessionId
	{
		get
		{
			return this.sessionId;
		}
	}

	public SessionResult(string sessionId)
	{
		this.sessionId = sessionId;
	}

	private readonly string sessionId;
}
