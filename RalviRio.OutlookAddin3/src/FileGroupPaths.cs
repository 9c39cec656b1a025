using System;
using System.IO;

/// <summary>
/// Where a file group keeps its content and index by default: in the "Content" and "Index"
/// folders below its database folder.
/// </summary>
internal static class FileGroupPaths
{
	public static string ContentPathFromBasePath(string type, string basePath)
	{
		return string.IsNullOrEmpty(basePath) ? basePath : Path.Combine(basePath, "Content");
	}

	public static string IndexPathFromBasePath(string type, string basePath)
	{
		return string.IsNullOrEmpty(basePath) ? basePath : Path.Combine(basePath, "Index");
	}

	public static bool IsCanonicalContentPath(string type, string contentPath, string basePath)
	{
		return SamePath(contentPath, ContentPathFromBasePath(type, basePath));
	}

	public static bool IsCanonicalIndexPath(string type, string indexPath, string basePath)
	{
		return SamePath(indexPath, IndexPathFromBasePath(type, basePath));
	}

	private static bool SamePath(string a, string b)
	{
		if (string.IsNullOrEmpty(a) || string.IsNullOrEmpty(b))
			return string.IsNullOrEmpty(a) && string.IsNullOrEmpty(b);
		return string.Equals(PathHelper.RemoveTrailingSeparator(a), PathHelper.RemoveTrailingSeparator(b), StringComparison.OrdinalIgnoreCase);
	}
}
