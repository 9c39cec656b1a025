/// <summary>
/// Abstract base for the outcomes of one authentication step.
/// </summary>
internal abstract class AuthStepResult
{
	protected AuthStepResult()
	{
	}
}
