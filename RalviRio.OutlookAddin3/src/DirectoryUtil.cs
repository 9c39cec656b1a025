using System.Collections.Generic;
using System.IO;

/// <summary>
/// Lists the files of a folder.
/// </summary>
internal static class DirectoryUtil
{
	/// <summary>
	/// The files directly in folder whose names match pattern ("*" and "?" wildcards).
	/// </summary>
	public static IEnumerable<FileEntry> GetFiles(string folder, string pattern)
	{
		foreach (string path in Directory.GetFiles(folder, pattern, SearchOption.TopDirectoryOnly))
			yield return new FileEntry(path);
	}
}

/// <summary>
/// One file found by DirectoryUtil: its name and full path.
/// </summary>
internal sealed class FileEntry
{
	public FileEntry(string fullName)
	{
		FullName = fullName;
		Name = Path.GetFileName(fullName);
	}

	public string Name { get; private set; }

	public string FullName { get; private set; }
}
