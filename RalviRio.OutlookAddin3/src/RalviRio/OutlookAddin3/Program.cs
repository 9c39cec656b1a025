/*
 * Declares a static Main entry point whose body performs no work.
 */
namespace RalviRio.OutlookAddin3
{
	public static class Program
	{
		public static void Main()
		{
		}
	}
}
