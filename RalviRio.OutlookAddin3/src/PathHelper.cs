using System;
using System.IO;

/// <summary>
/// Checks and conversions of folder paths as the settings store them: absolute ("C:\Data",
/// "\\server\share") or relative to a base folder ("Data\Index").
/// </summary>
internal static class PathHelper
{
	/// <summary>
	/// True for a path that names its root: a drive with a separator, a UNC path, or a path that
	/// starts at the root of this machine's file system. "C:Data" is not absolute.
	/// </summary>
	public static bool IsAbsolutePath(string path)
	{
		if (string.IsNullOrEmpty(path) || !IsValidFolderPath(path))
			return false;
		if (path.Length >= 3 && char.IsLetter(path[0]) && path[1] == ':' && IsSeparator(path[2]))
			return true;
		if (path.StartsWith(@"\\", StringComparison.Ordinal))
			return true;
		return Path.DirectorySeparatorChar == '/' && path[0] == '/';
	}

	/// <summary>
	/// True for a non-empty path that names no root at all.
	/// </summary>
	public static bool IsRelativePathMS(string path)
	{
		return !string.IsNullOrEmpty(path) && IsValidFolderPath(path) && !Path.IsPathRooted(path) && !(path.Length >= 2 && path[1] == ':');
	}

	/// <summary>
	/// True when the path holds no character that paths may not hold.
	/// </summary>
	public static bool IsValidFolderPath(string path)
	{
		return !string.IsNullOrEmpty(path) && path.IndexOfAny(Path.GetInvalidPathChars()) == -1 && path.Trim().Length == path.Length;
	}

	/// <summary>
	/// True for a valid absolute path, or for a valid relative one when allowRelative is set.
	/// </summary>
	public static bool IsValidPathInput(string path, bool allowRelative)
	{
		return IsAbsolutePath(path) || (allowRelative && IsRelativePathMS(path));
	}

	public static string RemoveTrailingSeparator(string path)
	{
		if (string.IsNullOrEmpty(path))
			return path;
		// A root keeps its separator: "C:\" and "/" stay as they are.
		while (path.Length > 1 && IsSeparator(path[path.Length - 1]) && !(path.Length == 3 && path[1] == ':'))
			path = path.Substring(0, path.Length - 1);
		return path;
	}

	/// <summary>
	/// A relative path resolved against basePath; an absolute path is returned as it is.
	/// </summary>
	public static string GetAbsolutePathMS(string basePath, string path)
	{
		if (!IsRelativePathMS(path))
			return path;
		return RemoveTrailingSeparator(Path.GetFullPath(Path.Combine(basePath, path)));
	}

	/// <summary>
	/// The path relative to basePath when it lies inside basePath; otherwise (or, without
	/// allowParentFolders, when it would need "..") the path as it is.
	/// </summary>
	public static string GetRelativePathMS(string basePath, string path, bool allowParentFolders)
	{
		if (!IsAbsolutePath(path) || !IsAbsolutePath(basePath))
			return path;
		string from = RemoveTrailingSeparator(basePath) + Path.DirectorySeparatorChar;
		string to = RemoveTrailingSeparator(path);
		var comparison = Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
		if (string.Equals(from.TrimEnd(Path.DirectorySeparatorChar), to, comparison))
			return ".";
		if (to.StartsWith(from, comparison))
			return to.Substring(from.Length);
		if (!allowParentFolders)
			return path;
		Uri relative = new Uri(from).MakeRelativeUri(new Uri(to));
		return Uri.UnescapeDataString(relative.ToString()).Replace('/', Path.DirectorySeparatorChar);
	}

	private static bool IsSeparator(char c)
	{
		return c == '\\' || c == '/';
	}
}
