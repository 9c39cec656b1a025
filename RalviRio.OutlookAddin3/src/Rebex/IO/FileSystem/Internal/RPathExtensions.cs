namespace Rebex.IO.FileSystem.Internal
{
	#region Using Directives
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Text.RegularExpressions;
	#endregion

	#region Internal Types
	internal static class RPathExtensions
	{
		#region Methods

		/// <summary>
		///	Returns if the given path is a valiy relative path, as opposed to an absolute path.
		/// </summary>
		public static bool IsValidRelativePath(string relativePath)
		{
			// Accepts an optional leading slash and no protocol; a path containing ':' never
			// matches.
			return _relativePathRegex.IsMatch(relativePath);
		}

		/// <summary>
		///	Returns if the given path is a valid absolute path, as opposed to a relative path.
		/// </summary>
		public static bool IsValidAbsolutePath(string absolutePath)
		{
			// Requires a non-empty protocol, then ":/", then parts free of '/', '\\', ':', '*',
			// '?' and line breaks; no empty parts such as "//" are allowed.
			return _vfsPathRegex.IsMatch(absolutePath);
		}

		/// <summary>
		///	Enumerates the parts of an absolute path, starting with the protocol, except the last part.<br />
		///	A slash is appended to the given path if it doesn't end with one.
		/// </summary>
		/// <returns>The parts of the absolute path without the last one.</returns>
		/// <example>
		/// <code>
		///	var testPath = "memory:/a/b/c/d";
		/// var i = 0;
		///
		///	// output: "memory:", "a", "b" and "c"
		///	foreach (var parentPath in RPathExtensions.EnumerateParentDirectories(testPath)) {
		///		Console.WriteLine("Element {0}:\t\"{1}\"", i, parentPath);
		///		i++;
		///	}
		///	</code>
		///</example>
		public static IEnumerable<string> EnumerateParentDirectories(string absolutePath)
		{
			if (absolutePath == null)
			{
				throw new ArgumentNullException(nameof(absolutePath));
			}

			// A trailing slash makes Split always produce an empty last entry, so the count below
			// is stable whether or not the caller passed one.
			absolutePath = absolutePath.EnsurePathEndSeparatorPresent();

			string[] parentParts = absolutePath.Split('/');

			// For "memory:/a/b/c/d/" Split gives 7 entries; subtracting the empty one and the last
			// name leaves 5 yielded entries.
			for (int i = 0, partsCount = (parentParts.Length - 2); i < partsCount; i++)			// -2 because there is an empty entry at the end due to the final "/"
			{
				yield return parentParts[i];
			}
		}

		/// <summary>
		/// Gets the extension from an absolute path.
		/// </summary>
		/// <param name="nodePath"> The VfsPath of a Node.</param>
		/// <returns> The extension part of the name of the Node, including the dot; or string.Empty, if the is no extension.</returns>
		/// <example><code>
		///	@"memory:/a/b/dir.ab/fileWithoutSeparator".GetExtension() == string.Empty;
		///	@"memory:/a/b/dir.ab/test.txt".GetExtension() == ".txt";
		///	@"memory:/a/b/dir.ab/testWithSepartor.txt/".GetExtension() == ".txt";
		/// </code></example>
		public static string GetExtension(VfsPath nodePath)
		{
			return GetExtension((string)nodePath);
		}

		/// <summary>
		/// Removes the first protocol combination (":/") and everything infront of it and returns the path after it.<br />
		/// The input string must be an absolue path in VfsPath-Syntax (memory:/a/b/c/d}).
		/// </summary>
		/// <returns>The Path Part after the protocol.</returns>
		/// <exception cref="ArgumentNullException">The path is <c>null</c>.</exception>
		/// <example><code>
		/// "protocol:/a/b".RemoveProtocol();	// is "a/b"	
		/// "protocol:/".RemoveProtocol();		// is ""		
		/// "/protocol:/a/b/c/d".RemoveProtocol() == "a/b/c/d";
		/// "protocol:/".RemoveProtocol() == "";
		/// </code></example>
		public static string RemoveProtocol(this string absolutePath)
		{
			if (absolutePath == null)
			{
				throw new ArgumentNullException(nameof(absolutePath));
			}
			else if (absolutePath == string.Empty)
			{
				return absolutePath;
			}

			// Remembered so the result keeps the caller's trailing-slash form after the separator
			// is added for searching.
			var WasLastCharWasDirSeparator = absolutePath.IsLastCharDirectorySeparator();
			var ensuredRemovedEndSeparator = absolutePath.EnsurePathEndSeparatorPresent();
			// Searching the slash-terminated copy finds "protocol:" even when written without its
			// slash, as in "protocol:" -> "".
			var startIndexOfProtocolSeparator = ensuredRemovedEndSeparator.IndexOf(PROTOCOL_PATH_COMBINATION, StringComparison.OrdinalIgnoreCase);

			// A path without ":/" is returned unchanged.
			if (startIndexOfProtocolSeparator == -1)
			{
				return absolutePath;
			}

			// Only the first ":/" is cut; later ones remain part of the result.
			var result = ensuredRemovedEndSeparator.Substring(startIndexOfProtocolSeparator + PROTOCOL_PATH_COMBINATION.Length);

			return WasLastCharWasDirSeparator
				? result
				: result.EnsurePathEndSeparatorDeleted();
		}

		/// <summary>
		/// Ensures the protocol in a name is deleted. Must be used to aggregate the protocol for file systsm.
		/// </summary>
		/// <returns> The string without the protocol.</returns>
		/// <exception cref="ArgumentNullException">The string containing the protocol infomation is <c>null</c>.</exception>
		/// <example><code>
		/// "protocol:".EnsureProtocolSeparatorInNameDeleted() == "protocol";
		/// "protocol".EnsureProtocolSeparatorInNameDeleted() == "protocol";
		/// @"ändere mal: \/:".EnsureProtocolSeparatorInNameDeleted() == @"ändere mal: \/";
		/// </code></example>
		public static string EnsureProtocolSeparatorInNameDeleted(this string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException(nameof(name));
			}

			// Removes every trailing ':', so "a::" becomes "a".
			return name.TrimEnd(':');
		}

		/// <summary>
		/// Removes the last part of the given path.
		/// </summary>
		/// <param name="absolutePath"> The absolute path used to remove the last part of.</param>
		/// <exception cref="ArgumentNullException">The given path is null.</exception>
		/// <example>
		/// <code>
		///	"memory:/a/b/my".RemoveLastPathPart() == "memory:/a/b";
		///	"memory:/".RemoveLastPathPart() == "memory:/";
		/// </code>
		/// </example>
		public static string RemoveLastPathPart(this string absolutePath)
		{
			if (absolutePath == null)
			{
				throw new ArgumentNullException(nameof(absolutePath));
			}

			// A root such as "memory:/" has no part to remove and is returned as is.
			if (isRootPath(absolutePath))
			{
				return absolutePath;
			}

			var withoutLastSeparator = lastCharIsDirectorySeparator(absolutePath) ?
				absolutePath.Substring(0, absolutePath.Length - 2) :
				absolutePath;
			var removedPath = withoutLastSeparator.LastIndexOf(DIR_SEPARATOR);
			if (removedPath == -1)
			{
				// A path without any '/' yields the EOF marker instead of an empty string.
				return EOF;
			}

			// For "memory:/a/b/my" the cut gives "memory:/a/b"; cutting "memory:/a" gives
			// "memory:", which is returned since it does not start with ':'.
			return makeFinalPath(withoutLastSeparator.Substring(0, removedPath));
		}

		/// <summary>
		/// Gets the last path part of the given absolute path.<br />
		/// Only used for file system artifacts. Not working for an existing extensionmethod of the end.
		/// </summary>
		/// <param name="absolutePath"> A Path to get the last part of.</param>
		/// <exception cref="ArgumentNullException">The given path is Null.</exception>
		/// <example>
		/// <code>
		/// "settings:/profile1/app/profile1.config".GetLastPathPart() == "profile1.config";
		/// "memory:/c/account_1//test".GetLastPathPart() == "test";
		/// "memory:/c/account_1/test/".GetLastPathPart() == "test";
		/// </code>
		/// </example>
		public static string GetLastPathPart(this string absolutePath)
		{
			if (absolutePath == null)
			{
				throw new ArgumentNullException(nameof(absolutePath));
			}

			// Throws on an empty string, since the last index is then -1; only one trailing slash
			// is removed.
			var withoutLastSeparator = absolutePath[absolutePath.Length - 1] != DIR_SEPARATOR ?
				absolutePath :
				absolutePath.Substring(0, absolutePath.Length - 1);

			int pathIndex = withoutLastSeparator.LastIndexOf(DIR_SEPARATOR);
			if (pathIndex == -1)
			{
				return EOF;
			}

			// A part that is whitespace or starts with ':' comes back as EOF.
			return makeFinalPath(withoutLastSeparator.Substring(pathIndex + 1));
		}

		/// <summary>
		/// Gets everything in front of the first protocol separator (":") of the given path.
		/// </summary>
		/// <param name="absolutePath"> A Path to get the protocol of.</param>
		/// <exception cref="ArgumentNullException">The given path is Null.</exception>
		/// <returns>The Path in front of the protocol separator.</returns>
		/// <example><code>
		/// "protocol:/a/b".GetProtocol();	// is "protocol"
		/// "protocol:/".GetProtocol();		// is "protocol"
		/// "/protocol:/a/b/c/d".GetProtocol() == "/protocol";
		/// "a/asdas/:/asdasasd:/protocol:/a/d".GetProtocol() == "a/asdas/";
		/// "protocol:/".GetProtocol() == "protocol";
		/// </code></example>
		public static string GetProtocol(this string absolutePath)
		{
			if (absolutePath == null)
			{
				throw new ArgumentNullException(nameof(absolutePath));
			}

			// Uses the first ':' anywhere, so text before it may contain slashes, as in
			// "a/asdas/".
			var startIndexOfProtocolSeparator = absolutePath.IndexOf(PROTOCOL_PARTS_SEPARATOR);
			if (startIndexOfProtocolSeparator == -1)
			{
				return EOF;
			}

			var result = absolutePath.Substring(0, startIndexOfProtocolSeparator);

			// A blank protocol, as in ":/a", is reported as EOF rather than empty.
			return !StringUtil.IsNullOrWhiteSpace(result)
				? result
				: EOF;
		}

		/// <summary>
		/// Combines all the given path parts into one path.
		/// </summary>
		/// <param name="pathParts"> The parts of the path to combine.</param>
		/// <returns> A combination of all given path parts.</returns>
		public static string Combine(params string[] pathParts)
		{
			var finalPath = new StringBuilder();

			for (int i = 0; i < pathParts.Length; i++)
			{
				var pathPart = pathParts[i];

				// Null and empty parts are skipped entirely and add no separator.
				if (!string.IsNullOrEmpty(pathPart))
				{
					finalPath.Append(pathPart);
					// No separator after the last part, so the result only ends in '/' when the
					// last part does.
					if (!pathPart.IsLastCharDirectorySeparator() && !isLastPathPart(pathParts, i))
					{
						finalPath.Append(DIR_SEPARATOR);
					}
				}
			}

			return finalPath.ToString();
		}

		/// <summary>
		/// Combines all the given path parts into one absolute path.
		/// </summary>
		/// <param name="pathParts"> The parts of the path to combine. The first one must be a protocol only name like "settings".</param>
		/// <returns> A combination of all given path parts.</returns>
		/// <example><code>
		/// RPathExtensions.BuildAbsolutePath("settings", "sad asM MN", "DSADADAS") == "settings:/sad asM MN/DSADADAS";
		/// RPathExtensions.BuildAbsolutePath("settings") == "settings:/";
		/// RPathExtensions.BuildAbsolutePath("settings", "", "") == "settings:/";
		/// RPathExtensions.BuildAbsolutePath("settings", "sad asM MN", "/") == "settings:/sad asM MN/"
		/// </code></example>
		public static string BuildAbsolutePath(params string[] pathParts)
		{
			var finalPath = new StringBuilder();
			bool protocolWritten = false;

			for (int i = 0; i < pathParts.Length; i++)
			{
				var pathPart = pathParts[i];

				// The first part is always treated as the protocol, even when empty, giving ":/".
				if (!protocolWritten)
				{
					// Append protocol/scheme first
					finalPath.Append(pathPart);
					finalPath.Append(PROTOCOL_PARTS_SEPARATOR);
					finalPath.Append(DIR_SEPARATOR);

					protocolWritten = true;
				}
				else
				{
					var toWritePathPart = pathPart;
					if (startWithDirSeparator(toWritePathPart))
					{
						// Only one leading slash is removed; "//x" still writes "/x".
						toWritePathPart = toWritePathPart.Substring(1);
					}
					finalPath.Append(toWritePathPart);

					// The original part is tested for a trailing slash so "/" writes nothing extra
					// after its leading slash is stripped.
					if (shouldWriteEndDirectorySeparator(pathParts, toWritePathPart, pathPart, i))
					{
						finalPath.Append(DIR_SEPARATOR);
					}
				}
			}

			return finalPath.ToString();
		}

		/// <summary>
		/// Filtering a collection of elements of the given selector and the mask. 
		/// </summary>
		/// <typeparam name="T"> The type of element in the collection.</typeparam>
		/// <param name="source"> The collection of elements to get filtered by the mask.</param>
		/// <param name="nameSelector"> The selector of the element to filter by the name.</param>
		/// <param name="mask"> The mask to filter by.</param>
		/// <exception cref="ArgumentNullException">The collection of elements or the selector or the given mask is null.</exception>
		/// <returns>The elements with the selcted name regarding the mask.</returns>
		public static IEnumerable<T> MatchingMask<T>(this IEnumerable<T> source, Func<T, string> nameSelector, string mask)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			if (nameSelector == null)
			{
				throw new ArgumentNullException(nameof(nameSelector));
			}

			if (mask == null)
			{
				throw new ArgumentNullException(nameof(mask));
			}

			// "*" and the empty mask match everything without building a regex; other masks are
			// compiled on each call.
			if (mask == "*" || mask.Equals(string.Empty))
			{
				return source;
			}

			return innerMatchingMask(source, nameSelector, mask);
		}

		/// <summary>
		/// Filtering a collection of elements with the given mask by the element. 
		/// </summary>
		/// <param name="nodeNames"> The collection of elements to get filtered by the mask.</param>
		/// <param name="mask"> The mask to filter by.</param>
		/// <exception cref="ArgumentNullException">The collection of elements or the given mask is null.</exception>
		/// <returns>The elements with the selcted name regarding the mask.</returns>
		public static IEnumerable<string> MatchingMask(this IEnumerable<string> nodeNames, string mask)
		{
			if (nodeNames == null)
			{
				throw new ArgumentNullException(nameof(nodeNames));
			}

			if (mask == null)
			{
				throw new ArgumentNullException(nameof(mask));
			}

			if (mask == "*" || mask.Equals(string.Empty))
			{
				return nodeNames;
			}

			return innerIsMatchString(nodeNames, mask);
		}

		/// <summary>
		/// Returns if the name of a node is valid. 
		/// </summary>
		/// <param name="nodeName"> The name to test for validity.</param>
		/// <param name="protocol"> The protocol to take in account.</param>
		/// <returns>A value indicating if the name is valid or not.</returns>
		/// <example><code>
		/// CheckNameIsValid("asdasdas:", "asdasdas") == true;
		/// CheckNameIsValid("none;sadasd") == true;
		/// CheckNameIsValid("https://asdasd.example") == false;
		/// </code></example>
		public static bool CheckNameIsValid(string nodeName, string protocol = null)
		{
			if (string.IsNullOrEmpty(nodeName))
			{
				return false;
			}

			// A name equal to "protocol:" is accepted even though ':' is otherwise invalid; the
			// comparison ignores case.
			if (protocol != null && nodeName.Equals(protocol + PROTOCOL_PARTS_SEPARATOR, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}

			return nodeName.IndexOfAny(INVALID_CHARS_IN_NAME) == -1;
		}

		/// <summary>
		/// Ensures that the path ends with the directory separator.
		/// </summary>
		/// <param name="path"> The path to append the separator to.</param>
		public static string EnsurePathEndSeparatorPresent(this string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				// The parameter name is passed as the message, not as the parameter name.
				throw new ArgumentException(nameof(path));
			}

			string result = path;
			if (!path.IsLastCharDirectorySeparator())
			{
				result = path + DIR_SEPARATOR;
			}

			return result;
		}

		/// <summary>
		/// Ensures that the path starts with the directory separator.
		/// </summary>
		/// <param name="path"> The path to prepend the separator to.</param>
		public static string PrependDirectorySeparator(this string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				throw new ArgumentException(nameof(path));
			}
			string result = path;
			if (path[0] != DIR_SEPARATOR)
			{
				result = DIR_SEPARATOR + result;
			}

			return result;
		}

		/// <summary>
		/// Returns if the given path ends with a directory separator.
		/// </summary>
		/// <param name="path"> The path to test for directory separator.</param>
		public static bool IsLastCharDirectorySeparator(this string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return false;
			}

			return path[path.Length - 1] == DIR_SEPARATOR;
		}

		/// <summary>
		/// Converts a path string to a vfs absolute path. The following checks will be done: 
		/// 1. The path is a full one and already have the protocol?
		/// </summary>
		/// <param name="path"> The path to check and convert.</param>
		/// <param name="rootPath"> The rootpath used to convert.</param> 
		/// <exception cref="ArgumentNullException">Exception is thrown if the path or the root path is null.</exception> 
		/// <returns>The converted absolute path. If no conversion was needed, the path returned is the given path without modification.</returns>
		/// <example><code>
		/// "settings:/asd/dasdas".ToAbsolutePath(new VfsPath("memory://a//b//c/")) == "settings:/asd/dasdas"; 
		/// "asd/dasdas".ToAbsolutePath(new VfsPath("memory://a//b//c/")) == "memory:/a/b/c/asd/dasdas"; 
		/// "asd/dasdas///".ToAbsolutePath(new VfsPath("memory:/")) == "memory:/asd/dasdas"; 
		/// </code></example>
		public static VfsPath ToAbsolutePath(this string path, VfsPath rootPath)
		{
			if (path == null)
			{
				throw new ArgumentNullException(nameof(path));
			}

			if (rootPath == null)
			{
				throw new ArgumentNullException(nameof(rootPath));
			}

			// An empty path or a lone "/" means the root itself.
			if (path == string.Empty || (path.Length == 1 && path.First() == DIR_SEPARATOR))
			{
				return rootPath.AbsolutePath; // Index, use current exchange data path
			}

			// Any ':' counts as a protocol, so such a path is returned unchanged without
			// validation.
			return HasProtocol(path)
				? path // Absolute path
				: rootPath.AddPathPart(path.EnsurePathStarthDirectorySeparatorDeleted()).AbsolutePath;
		}

		/// <summary>
		/// Checks if the path has the Protocol infromation.
		/// </summary>
		/// <param name="path">The path to the check.</param>
		public static bool HasProtocol(this string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return false;
			}

			return path.IndexOf(PROTOCOL_PARTS_SEPARATOR) > -1;
		}

		/// <summary>
		/// Ensures that the given path hasn't an directory separator at the start. <br />
		/// Will convert them to an path without the directory separator.
		/// </summary>
		/// <returns>The path without the directory separator at the start.</returns>
		/// <exception cref="ArgumentNullException">The path is <c>null</c>.</exception>
		/// <example><code>
		/// "/a/b/c/d".EnsurePathStarthDirectorySeparatorDeleted() == "a/b/c/d";
		/// "///////a/d/Paht/sd/s/d/d".EnsurePathStarthDirectorySeparatorDeleted() == "a/d/Paht/sd/s/d/d";
		/// "a/d/Paht/sd/s/d/d".EnsurePathStarthDirectorySeparatorDeleted() == "a/d/Paht/sd/s/d/d";
		/// </code></example>
		public static string EnsurePathStarthDirectorySeparatorDeleted(this string path)
		{
			if (path == null)
			{
				throw new ArgumentNullException(nameof(path));
			}

			// Trims all leading slashes, not just one.
			return path.TrimStart(DIR_SEPARATOR);
		}

		/// <summary>
		/// Removes any directory separator at the end of the given string.
		/// </summary>
		/// <param name="path"> The path t ensure the trailing slash(/) is deleted</param>
		/// <exception cref="ArgumentNullException">The path is <c>null</c>.</exception>
		/// <example><code>
		/// "/a/b/c/d/".EnsurePathEndSeparatorDeleted() == "/a/b/c/d";
		/// "/a/b/c/d///".EnsurePathEndSeparatorDeleted() == "/a/b/c/d";
		/// "/a/b/c/d".EnsurePathEndSeparatorDeleted() == "/a/b/c/d";
		/// </code></example>
		public static string EnsurePathEndSeparatorDeleted(this string path)
		{
			if (path == null)
			{
				throw new ArgumentNullException(nameof(path));
			}

			return path.TrimEnd(DIR_SEPARATOR);
		}

		/// <summary>
		/// Open a UTF8 Byte stream from the given path.
		/// </summary>
		/// <param name="path"> Path to Transfrom to a stream.</param>
		/// <example> <code>
		///	"memory:/c/d/".PathToStream().StreamToPath() == "memory:/c/d/";
		/// </code></example>
		public static Stream PathToStream(this VfsPath path)
		{
			return PathToStream((string)path);
		}

		/// <summary>
		/// Open a UTF8 Byte stream from the given path.
		/// </summary>
		/// <param name="path"> Path to Transfrom to a stream.</param>
		/// <exception cref="ArgumentNullException">The path is <c>null</c>.</exception>
		/// <example> <code>
		///	"memory:/c/d/".PathToStream().StreamToPath() == "memory:/c/d/";
		/// </code></example>
		public static Stream PathToStream(this string path)
		{
			if (path == null)
			{
				throw new ArgumentNullException(nameof(path));
			}

			return new MemoryStream(Encoding.UTF8.GetBytes(path));
		}

		/// <summary>
		/// Open a UTF8 Path from the stream.
		/// </summary>
		/// <param name="pathStream"> The stream with a path included.</param>
		/// <example> <code>
		///	"memory:/c/d/".PathToStream().StreamToPath() == "memory:/c/d/";
		/// </code></example>
		/// <exception cref="ArgumentNullException">The stream is <c>null</c></exception>
		public static string StreamToPath(this Stream pathStream)
		{
			if (pathStream == null)
			{
				throw new ArgumentNullException(nameof(pathStream));
			}

			// Always reads from the start, so the caller's position is lost.
			if (pathStream.Position != 0)
			{
				pathStream.Position = 0;
			}
			var pathBytes = new byte[pathStream.Length];
			// A single Read may return fewer bytes on non-memory streams; lengths above int range
			// overflow the cast.
			pathStream.Read(pathBytes, 0, (int)pathStream.Length);

			return Encoding.UTF8.GetString(pathBytes);
		}

		/// <summary>
		/// Replaces every backslash in the path with the VfsPath directory separator.
		/// </summary>
		/// <param name="originalPath"> The path to convert. </param>
		/// <exception cref="ArgumentNullException">The path is <c>null</c></exception>
		/// <example>
		/// @"memory:/a/ma:iße/\/m a \/me".EnsurePathWithVfsPathLevelSeparator() == "memory:/a/ma:iße///m a //me";
		/// </example>
		public static string EnsurePathWithVfsPathLevelSeparator(this string originalPath)
		{
			if (originalPath == null)
			{
				throw new ArgumentNullException(nameof(originalPath));
			}

			// Each backslash becomes its own slash, so "\\/" turns into "//".
			var pathWithoutLevelSeparator = originalPath.Replace(ON_WINDOWS_PROHIBITED_DIR_SEPARATOR, DIR_SEPARATOR);

			return pathWithoutLevelSeparator;
		}

		/// <summary>
		/// Gets the extension of the path.
		/// </summary>
		/// <param name="path">The path from which the extension should be returned.</param>
		/// <returns> The extension part of the name of the Node, including the dot; or string.Empty, if the is no extension or the path is null.</returns>
		/// <example>
		/// "memory:/a/b/dir.ab/fileWithoutSeparator".GetExtension() == string.Empty;
		/// "memory:/a/b/dir.ab/test.txt".GetExtension() == ".txt";
		/// "memory:/a/b/dir.ab/testWithSepartor.txt/".GetExtension() == ".txt";
		/// </example> 
		public static string GetExtension(this string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return string.Empty;
			}
			// Trailing slashes are trimmed first, so "test.txt/" still yields ".txt".
			var trimmedPath = path.EnsurePathEndSeparatorDeleted();
			var extensionStartIndex = trimmedPath.LastIndexOf(EXTENSION_SEPARATOR);
			// A name ending in '.' reports no extension.
			if (extensionStartIndex == -1 || dotSeparatorAtEnd(trimmedPath))
			{
				return string.Empty;
			}

			// A dot in a directory name, as in "dir.ab/file", must not count as the file's
			// extension.
			return trimmedPath.LastIndexOf(DIR_SEPARATOR) > extensionStartIndex
				? string.Empty
				: trimmedPath.Substring(extensionStartIndex);
		}

		/// <summary>
		/// Returns if the absolute path start with proctocol and end with it, so 
		/// it is there only.
		/// </summary>
		/// <param name="path">The path to test in.</param>
		public static bool IsProtocolOnlyPath(this string path)
		{
			// True only for forms like "memory:/" with nothing after ":/".
			return IsValidAbsolutePath(path) && path.EndsWith(PROTOCOL_PATH_COMBINATION);
		}

		/// <summary>
		/// The last path part without the extension part(don't try to detect filesystem artifacts, will cut away behind a string with a point inside).
		/// </summary>
		/// <param name="path">The path to Get the artifact from.</param>
		/// <returns>The last path part without the extension part
		/// (don't try to detect filesystem artifacts, 
		/// will cut away behind a string with a point inside).</returns>
		public static string GetLastPathPartWithoutExtension(this string path)
		{
			var lastPathPart = GetLastPathPart(path);
			if (string.IsNullOrEmpty(lastPathPart))
			{
				return string.Empty;
			}

			var extension = GetExtension(path);
			if (!string.IsNullOrEmpty(extension))
			{
				// For "a/test.txt" the part "test.txt" minus ".txt" gives "test"; an EOF part
				// passes through unchanged.
				return lastPathPart.Substring(0, lastPathPart.Length - extension.Length);
			}

			return lastPathPart;
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Returns if a directory separator is to be written after the given path part.
		/// </summary>
		/// <param name="pathParts"> The collection of path parts.</param>
		/// <param name="toWritePathPart"> The path part as written, without a leading separator.</param>
		/// <param name="pathPart"> The original path part.</param>
		/// <param name="index"> Index of the path part.</param>
		private static bool shouldWriteEndDirectorySeparator(string[] pathParts, string toWritePathPart, string pathPart, int index)
		{
			// An empty part adds no separator, so "settings", "", "" gives "settings:/" with no
			// doubled slash.
			return !string.IsNullOrEmpty(toWritePathPart)
				&& !pathPart.Last().Equals(DIR_SEPARATOR)
				&& !isLastPathPart(pathParts, index);
		}

		/// <summary>
		/// Returns if the given path part starts with a directory separator.
		/// </summary>
		/// <param name="toWritePathPart"> The path part to test.</param>
		private static bool startWithDirSeparator(string toWritePathPart)
		{
			return !string.IsNullOrEmpty(toWritePathPart) && toWritePathPart[0].Equals(DIR_SEPARATOR);
		}

		/// <summary>
		/// Returns if the part of the path is the last element in the collection.
		/// </summary>
		/// <param name="pathParts"> The collection of path parts.</param>
		/// <param name="index"> Index of the element to test.</param>
		/// <returns>if the element is the last one in the collection.</returns>
		private static bool isLastPathPart(string[] pathParts, int index)
		{
			return index == pathParts.Length - 1;
		}

		private static IEnumerable<T> innerMatchingMask<T>(IEnumerable<T> source, Func<T, string> nameSelector, string mask)
		{
			var matchRegex = getMatchRegex(mask);
			foreach (var pattern in source)
			{
				var name = nameSelector(pattern);
				if (!matchRegex.IsMatch(name))
				{
					continue;
				}

				yield return pattern;
			}
		}

		/// <summary> 
		/// Returns if the path has a dot as last elment or not(has a dir separator there or not). 
		/// </summary> 
		/// <param name="path"> The path to test.</param> 
		private static bool dotSeparatorAtEnd(string path)
		{
			return path.Last() == EXTENSION_SEPARATOR;
		}

		/// <summary>
		/// Returns if the last char of the given path is a directory separator, so more elements after a trailing separator.
		/// </summary>
		/// <param name="absolutePath">The absolute path to check in.</param>
		private static bool lastCharIsDirectorySeparator(string absolutePath)
		{
			// Caller must ensure the path is non-empty.
			return absolutePath[absolutePath.Length - 1] == DIR_SEPARATOR;
		}

		private static IEnumerable<string> innerIsMatchString(IEnumerable<string> nodeNames, string mask)
		{
			var matchRegex = getMatchRegex(mask);
			foreach (var pattern in nodeNames)
			{
				if (!matchRegex.IsMatch(pattern))
				{
					continue;
				}

				yield return pattern;
			}
		}

		private static Regex getMatchRegex(string mask)
		{
			// Escaping first turns '?' and '*' into "\\?" and "\\*", which is why the replacements
			// look for the escaped forms.
			string pattern = Regex.Escape(mask);
			// Anchored so the whole name must match; "*.txt" becomes "^.*\\.txt$".
			pattern = "^" + pattern.Replace(SINGLE_WILDCARD, ".").Replace(MULTIPLE_WILDCARD, ".*") + "$";

			return new Regex(pattern);
		}

		/// <summary>
		/// Ensures the path is not null or empty or starts with protoconl seperator.<br />
		/// Returns EOF ("*______EOF______*") then.
		/// </summary>
		/// <param name="resultPath">The path to check the validity in.</param>
		private static string makeFinalPath(string resultPath)
		{
			// Blank results and results starting with ':' turn into EOF, so callers compare
			// against EOF, not empty.
			if (StringUtil.IsNullOrWhiteSpace(resultPath) || resultPath[0].Equals(PROTOCOL_PARTS_SEPARATOR))
			{
				return EOF;
			}

			return resultPath;
		}

		private static bool isRootPath(string absolutePath)
		{
			// Any path ending in ":/" counts as a root.
			return absolutePath.EndsWith($"{PROTOCOL_PARTS_SEPARATOR}{DIR_SEPARATOR}");
		}
		#endregion
		#region Fields

		private const char DIR_SEPARATOR = '/';

		private const char PROTOCOL_PARTS_SEPARATOR = ':';

		private const char EXTENSION_SEPARATOR = '.';

		private const char ON_WINDOWS_PROHIBITED_DIR_SEPARATOR = '\\';

		/// <summary>
		/// Marker returned in place of an empty or meaningless path part.
		/// </summary>
		private const string EOF = "*______EOF______*";

		private const string INTERN_SINGLE_WILDCARD = "?";

		private const string INTERN_MULTIPLE_WILDCARD = "*";

		/// <summary>
		/// Slash, colon and backslash cannot appear in a node name.
		/// </summary>
		public static readonly char[] INVALID_CHARS_IN_NAME = { '/', ':', '\\' };

		public static readonly string PROTOCOL_PATH_COMBINATION = $"{PROTOCOL_PARTS_SEPARATOR}{DIR_SEPARATOR}";

		private static readonly string SINGLE_WILDCARD = Regex.Escape(INTERN_SINGLE_WILDCARD);

		private static readonly string MULTIPLE_WILDCARD = Regex.Escape(INTERN_MULTIPLE_WILDCARD);

		private static readonly Regex _vfsPathRegex = new Regex(@"^[^\/\\:\n\r\*\?]+:\/(?:[^\/\\:\n\r\*\?]\/?)*$", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

		// without the protocol part, otherwise it's the same like the vfs path regex
		private static readonly Regex _relativePathRegex = new Regex(@"^\/?(?:[^\/\\:\n\r\*\?]\/?)*$", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		#endregion
	}
	#endregion
}
