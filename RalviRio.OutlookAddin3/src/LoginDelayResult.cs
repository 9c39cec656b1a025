/// <summary>
/// Authentication step outcome carrying a single integer login delay, set at construction.
/// </summary>
internal sealed class LoginDelayResult : AuthStepResult
{
	public int LoginDelay
	{
		get
		{
			return this.loginDelay;
		}
	}

	public LoginDelayResult(int loginDelay)
	{
		this.loginDelay = loginDelay;
	}

	private readonly int loginDelay;
}
