/*
 * Static helpers for batch transfers and deletes. Three switches translate a BatchOperationStep
 * into the matching traversal, delete or transfer progress state. The rest are string and path
 * utilities: NormalizePath unifies separators, can resolve a volume prefix, and reports whether
 * the path ends in a separator or in a "." or ".." segment, and IsDirPath builds on it.
 */
using System;
using System.IO;

namespace Rebex.IO
{
	internal static class BatchHelper
	{
		/// <summary>
		/// Only the zero step and the hierarchy/directory retrieval steps have traversal states,
		/// the zero step mapping to the zero state (neither enum names it). Any other
		/// step throws ArgumentException, and the other mappings below follow the same rule.
		/// </summary>
		public static TraversingState ToTraversingState(BatchOperationStep step)
		{
			switch (step)
			{
				case default(BatchOperationStep):
					return default(TraversingState);
				case BatchOperationStep.HierarchyRetrievalStarted:
					return TraversingState.HierarchyRetrieving;
				case BatchOperationStep.HierarchyRetrieved:
					return TraversingState.HierarchyRetrieved;
				case BatchOperationStep.DirectoryRetrievalStarted:
					return TraversingState.DirectoryRetrieving;
				case BatchOperationStep.DirectoryRetrieved:
					return TraversingState.DirectoryRetrieved;
				default:
					throw new ArgumentException("Invalid BatchOperationStep to convert.", "step");
			}
		}

		/// <summary>
		/// Delete mapping accepts the file and directory processing starts, FileDeleted,
		/// DirectoryDeleted and TransferCompleted. Transfer-only steps such as FileTransferred
		/// throw.
		/// </summary>
		public static DeleteProgressState ToDeleteProgressState(BatchOperationStep step)
		{
			switch (step)
			{
				case default(BatchOperationStep):
					return default(DeleteProgressState);
				case BatchOperationStep.FileProcessingStarted:
					return DeleteProgressState.FileDeleting;
				case BatchOperationStep.DirectoryProcessingStarted:
					return DeleteProgressState.DirectoryProcessing;
				case BatchOperationStep.FileDeleted:
					return DeleteProgressState.FileDeleted;
				case BatchOperationStep.DirectoryDeleted:
					return DeleteProgressState.DirectoryDeleted;
				case BatchOperationStep.TransferCompleted:
					return DeleteProgressState.DeleteCompleted;
				default:
					throw new ArgumentException("Invalid BatchOperationStep to convert.", "step");
			}
		}

		/// <summary>
		/// Unlike the delete mapping, the transfer mapping accepts FileTransferred and
		/// FileDataBlockProcessed, while FileDeleted and DirectoryDeleted throw.
		/// </summary>
		public static TransferProgressState ToTransferProgressState(BatchOperationStep step)
		{
			switch (step)
			{
				case default(BatchOperationStep):
					return default(TransferProgressState);
				case BatchOperationStep.FileProcessingStarted:
					return TransferProgressState.FileTransferring;
				case BatchOperationStep.FileTransferred:
					return TransferProgressState.FileTransferred;
				case BatchOperationStep.DirectoryProcessingStarted:
					return TransferProgressState.DirectoryProcessing;
				case BatchOperationStep.FileDataBlockProcessed:
					return TransferProgressState.DataBlockProcessed;
				case BatchOperationStep.TransferCompleted:
					return TransferProgressState.TransferCompleted;
				default:
					throw new ArgumentException("Invalid BatchOperationStep to convert.", "step");
			}
		}

		/// <summary>
		/// Recursively replace all occurrences of oldValue with newValue.
		/// </summary>
		public static string FullReplace(string text, string oldValue, string newValue)
		{
			// Repeats until a pass leaves the text unchanged. Example: FullReplace("a///b",
			// "//", "/") gives "a//b", then "a/b", then stops.
			for (var result = text.Replace(oldValue, newValue); result != text; text = result, result = text.Replace(oldValue, newValue))
			{ }
			return text;
		}

		/// <summary>
		/// Empty text gives false instead of indexing into an empty string. Otherwise the result is
		/// whether the first character is any of characters.
		/// </summary>
		public static bool StartsWith(string text, params char[] characters)
		{
			if (text.Length == 0)
				return false;

			return IsCharacter(text, 0, characters);
		}

		/// <summary>
		/// Same test on the last character. For example, EndsWith("dir/", '/', '\\') is true.
		/// </summary>
		public static bool EndsWith(string text, params char[] characters)
		{
			if (text.Length == 0)
				return false;

			return IsCharacter(text, text.Length - 1, characters);
		}

		public static bool IsCharacter(string text, int index, params char[] characters)
		{
			return Array.IndexOf(characters, text[index]) >= 0;
		}

		/// <summary>
		/// Every later separator is replaced by separators[0], so separators needs at least one
		/// entry. Path must be non-empty, because its last character is read.
		/// </summary>
		public static string NormalizePath(string path, char[] separators, bool resolveVolume, out bool endsWithSeparator, out bool endsWithSpecialDir)
		{
			var mainSeparator = separators[0];
			for (var i = 1; i < separators.Length; i++)
			{
				path = path.Replace(separators[i], mainSeparator);
			}

			// A letter plus Common.VolumeSeparatorChar with nothing after it is resolved through
			// FileUtil.GetFullPath. When something other than the main separator follows, the
			// resolved volume is combined with the rest. When a separator already follows, the
			// path is kept.
			if (resolveVolume && path.Length > 1 && char.IsLetter(path[0]) && path[1] == Common.VolumeSeparatorChar)
			{
				if (path.Length == 2)
					path = FileUtil.GetFullPath(path);
				else if (path[2] != mainSeparator)
					path = Path.Combine(FileUtil.GetFullPath(path.Substring(0, 2)), path.Remove(0, 2));
			}

			endsWithSeparator = path[path.Length - 1] == mainSeparator;

			// Trimming both ends lets "./" and "x/../" be classed like "." and "x/..". Example
			// with separators {'/', '\\'}: "a\\b\\..\\" becomes "a/b/../", so endsWithSeparator is
			// true. The trimmed "a/b/.." ends with "/..", so endsWithSpecialDir is also true,
			// whereas "a/..." yields false.
			var innerTrimmedPath = path.Trim(mainSeparator);
			switch (innerTrimmedPath.Length)
			{
				case 0:
					endsWithSpecialDir = false;
					break;
				case 1:
					endsWithSpecialDir = innerTrimmedPath[0] == '.';
					break;
				case 2:
					endsWithSpecialDir = innerTrimmedPath.Equals("..", StringComparison.Ordinal);
					break;
				default:
					endsWithSpecialDir = innerTrimmedPath.EndsWith(mainSeparator + ".", StringComparison.Ordinal) || innerTrimmedPath.EndsWith(mainSeparator + "..", StringComparison.Ordinal);
					break;
			}
			return path;
		}

		public static bool IsDirPath(string path, char[] separators)
		{
			bool endsWithSeparator;
			bool endsWithSpecialDir;
			// Volume resolution is off and the normalized path is dropped, so only the two flags
			// matter. "x/.." and "x/" count as directories, but "x/y" does not.
			NormalizePath(path, separators, false, out endsWithSeparator, out endsWithSpecialDir);
			return endsWithSeparator || endsWithSpecialDir;
		}

		/// <summary>
		/// True only when a wildcard occurs before the last separator, that is, inside a directory
		/// part. A wildcard at index 1 with the last separator at index 2 gives true; with the
		/// order swapped it gives false.
		/// </summary>
		public static bool IllegalWildcardsInPath(string path, char[] separators)
		{
			var i = path.IndexOfAny(Common.Wildcards);
			var j = StringUtil.LastIndexOfAny(path, separators);
			return i >= 0 && i < j;
		}
	}
}
