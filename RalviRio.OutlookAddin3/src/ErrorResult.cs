/// <summary>
/// Authentication step outcome that carries only an error message string, fixed at construction.
/// </summary>
internal sealed class ErrorResult : AuthStepResult
{
	public string ErrorMessage
	{
		get
		{
			return this.errorMessage;
		}
	}

	public ErrorResult(string errorMessage)
	{
		this.errorMessage = errorMessage;
	}

	private readonly string errorMessage;
}
