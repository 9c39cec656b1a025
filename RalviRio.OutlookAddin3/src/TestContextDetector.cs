/// <summary>
/// Two public flags default to false; InAnyTestContext is true when either is set.
/// </summary>
internal static class TestContextDetector
{
	public static bool __UISelfTestContext = false;
	public static bool __UnitTestContext = false;

	public static bool InAnyTestContext
	{
		get
		{
			return __UISelfTestContext || __UnitTestContext;
		}
	}
}
