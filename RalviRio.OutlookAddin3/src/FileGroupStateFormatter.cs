/*
 * Turns a FileGroupState into its localized display text from FileGroupStateSR, and any value
 * outside the four handled states into "?".
 */
using RalviRio.Common.Types;

internal static class FileGroupStateFormatter
{
	public static string Format(FileGroupState state)
	{
		switch (state)
		{
			case FileGroupState.Disabled:
				return FileGroupStateSR.Disabled;
			case FileGroupState.WriteProtected:
				return FileGroupStateSR.WriteProtected;
			case FileGroupState.Normal:
				return FileGroupStateSR.Normal;
			case FileGroupState.Current:
				return FileGroupStateSR.Current;
			default:
				return "?";
		}
	}
}
