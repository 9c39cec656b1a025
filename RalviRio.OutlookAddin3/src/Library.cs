/*
 * Returns a fixed LibraryInfo record that identifies this library as Common.
 */
using Rebex;

internal static class Library
{
	public static LibraryInfo GetInfo()
	{
		return new LibraryInfo(LibraryId.Common, "Common", 7290, "2019 R4.1", ".NET 4.0-4.8");
	}
}
