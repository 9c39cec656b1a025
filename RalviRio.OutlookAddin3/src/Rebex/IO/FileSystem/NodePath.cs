using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Rebex.IO.FileSystem.Internal;
using Rebex.Utils;
using Rebex.Properties;

namespace Rebex.IO.FileSystem
{
	/// <summary>
	/// Represents information of absolute path + provides set of operations with absolute node path in FileSystem.
	/// </summary>
	[ComVisible(false)]
	public sealed class NodePath : IEnumerable<string>, IEquatable<NodePath>
	{
		private static readonly char[] INVALID_CHARS_IN_NAME = VfsPath.INVALID_CHARS_IN_NAME;

		/// <summary>
		/// It is empty root path of FileSystem node. Corresponds to RFilePath.Empty.
		/// </summary>
		public static readonly NodePath Empty = new NodePath(string.Empty);

		private static readonly IEqualityComparer<NodePath> _comparerInstance = new RPathEqualityComparer();

		
		/// <summary>
		/// An empty string gives the empty path; any other string must be a valid relative path or
		/// NodePathException is thrown.
		/// </summary>
		public NodePath(string stringPath)
		{
			if (stringPath == null)
				throw new ArgumentNullException("stringPath");

			if (stringPath.Equals(string.Empty))
			{
				AbsolutePath = VfsPath.Empty;
				return;
			}

			tryCreatePlaceholderAbsolutePath(stringPath);
		}

		internal NodePath(VfsPath absolutePath)
		{
			if (absolutePath == null)
			{
				throw new ArgumentNullException("absolutePath");
			}

			AbsolutePath = absolutePath;
		}

		/// <summary>
		/// Gets name of file of the node.
		/// </summary>
		public string FileName
		{
			get
			{
				if (AbsolutePath.IsRootPath) return string.Empty;
				return AbsolutePath.FileName;
			}
		}

		/// <summary>
		/// Gets name of file of the node without file extension.
		/// </summary>
		public string FileNameWithoutExtension
		{
			get
			{
				if (AbsolutePath.IsRootPath) return string.Empty;
				return AbsolutePath.FileNameWithoutExtension;
			}
		}

		/// <summary>
		/// checks if file name has any extension (e.g. '.jpg').
		/// </summary>
		public bool HasExtension
		{
			get
			{
				return AbsolutePath.HasExtension;
			}
		}

		/// <summary>
		/// Returns path parts without root path - separated by '/' path split symbol.
		/// Example: for stringPath "/dir/" returns "dir".
		/// </summary>
		public IEnumerable<string> PathParts { get { return AbsolutePath.PathParts.Skip(1); } }


		/// <summary>
		/// Built from the inner parent path; how this behaves for the root or empty path is up to
		/// VfsPath.
		/// </summary>
		public NodePath ParentPath
		{
			get
			{
				return new NodePath(AbsolutePath.ParentPath);
			}
		}

		/// <summary>
		/// Returns file extension (e.g. '.jpg').
		/// </summary>
		public string Extension
		{
			get
			{
				return AbsolutePath.Extension;
			}
		}

		/// <summary>
		/// checks if path is empty.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				return AbsolutePath.IsEmpty;
			}
		}

		/// <summary>
		/// Returns path as a string - separated by '/' path split symbol.
		/// </summary>
		public string StringPath
		{
			get
			{
				return AbsolutePath.RelativePath;
			}
		}

		/// <summary>
		/// checks if path reffers to the file system root.
		/// </summary>
		public bool IsRootPath
		{
			get
			{
				return AbsolutePath.IsRootPath;
			}
		}

		/// <summary>
		/// Provide access to a path part of the enumerator by specified index.
		/// </summary>
		/// <param name="index">Index of the path part to be returned.</param>
		/// <returns>String representation of the path part.</returns>
		public string this[int index]
		{
			get
			{
				// Index counts only the parts after the root: for "a/b", index 0 is "a" and 1 is
				// "b".
				return PathParts.ElementAt(index);
			}
		}

		/// <summary>
		/// Equality comparer for checking if paths are equals.
		/// </summary>
		public static IEqualityComparer<NodePath> Comparer
		{
			get
			{
				return _comparerInstance;
			}
		}

		/// <summary>
		/// Returns an array containing the characters that are not allowed in file names.
		/// </summary>
		public static char[] GetInvalidFileNameChars()
		{
			return INVALID_CHARS_IN_NAME.ToArray();
		}

		/// <summary>
		/// Path parts count.
		/// </summary>
		public int PathPartsCount
		{
			get
			{
				// The inner count includes the root part, hence minus one; for "a/b" the inner
				// count 3 becomes 2.
				if (AbsolutePath.GetPathPartsCount() != 0)
				{
					return AbsolutePath.GetPathPartsCount() - 1;
				}
				return 0;
			}
		}

		/// <summary>
		/// Returns enumerator of path parts.
		/// </summary>
		/// <returns>The enumerator.</returns>
		public IEnumerator<string> GetEnumerator()
		{
			return PathParts.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// The form used for equality, hashing and prefix checks: empty stays empty, root is "/",
		/// anything else gets a leading and a trailing slash, so "a/b" becomes "/a/b/".
		/// </summary>
		private string NormalizedStringPath
		{
			get
			{
				if (IsEmpty)
				{
					return string.Empty;
				}
				if (AbsolutePath.IsRootPath)
				{
					return "/";
				}

				return StringPath.EnsurePathEndSeparatorPresent().PrependDirectorySeparator();
			}
		}

		/// <summary>
		/// Indicates whether the current object is equal to another object of the same type.
		/// </summary>
		/// <returns>
		/// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
		/// </returns>
		/// <param name="other">An object to compare with this object.</param>
		public bool Equals(NodePath other)
		{
			if (other == null) return false;

			// Case-insensitive, so "Dir/File" equals "dir/file/".
			return NormalizedStringPath.Equals(other.NormalizedStringPath, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Returns sub path from root by ending index.
		/// </summary>
		/// <param name="subPathEndIndex">The index - 1 of the last element of resulting path.</param>
		/// <returns>Sub path from 'this' path by specified ending index.</returns>
		public NodePath GetSubPath(int subPathEndIndex)
		{
			// Shifts the index by one to step over the root part inside the inner path.
			var endIndex = subPathEndIndex + 1;
			return new NodePath(AbsolutePath.GetSubPath(endIndex));
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			if (ReferenceEquals(this, obj)) return true;
			return obj.GetType() == GetType() && Equals((NodePath)obj);
		}

		private static void throwInvalidPathException(string stringPath)
		{
			throw new NodePathException(string.Format("{0}{1}.", "Invalid Path - ", stringPath));
		}

		/// <summary>
		/// Creates new <see cref="NodePath"/> as a combination of current RPath with path part.
		/// </summary>
		/// <param name="pathPart">Relative path to add to exiting node as part of full <see cref="NodePath"/>.</param>
		/// <returns>New RPath instance with two parts.</returns>
		public NodePath AddPathPart(string pathPart)
		{
			return new NodePath(AbsolutePath.AddPathPart(pathPart));
		}

		/// <summary>
		/// Creates new <see cref="NodePath"/> from current file path with added extension.
		/// </summary>
		/// <param name="extension">New extension to add to current RPath. String MUST contain valid format.</param>
		/// <returns>New RPath with specified extension.</returns>
		public NodePath AddExtension(string extension)
		{
			return new NodePath(AbsolutePath.AddExtension(extension));
		}

		/// <summary>
		/// Changes current path file extension.
		/// </summary>
		/// <param name="extension">New extension. <see cref="System.String"/> MUST contain valid value.</param>
		/// <returns>New <see cref="NodePath"/> instance with new specified extension - previous is removed.</returns>
		public NodePath ChangeExtension(string extension)
		{
			return RemoveExtension().AddExtension(extension);
		}

		/// <summary>
		/// Does not add extension.
		/// Removes current file extension and returns new instance of <see cref="NodePath"/>.
		/// </summary>
		/// <returns>New <see cref="NodePath"/> instance with not changed path + extension is removed.</returns>
		public NodePath RemoveExtension()
		{
			if (AbsolutePath.IsRootPath) return this;

			return new NodePath(AbsolutePath.RemoveExtension());
		}

		/// <summary>
		/// Check if absolute path starts by other specified path.
		/// </summary>
		/// <param name="otherPath">Path to check if starts in this.</param>
		/// <returns>True if paths starts with other path, otherwise false.</returns>
		public bool StartsWith(NodePath otherPath)
		{
			if (otherPath == null)
			{
				throw new ArgumentNullException("otherPath");
			}
			// The empty path is a prefix only of itself, not of the root or of any other path.
			if (IsEmpty || otherPath.IsEmpty)
			{
				return otherPath.IsEmpty && IsEmpty;
			}
			// The trailing slash on both sides keeps "/ab/" from counting as starting with "/a/".
			return NormalizedStringPath.StartsWith(otherPath.NormalizedStringPath, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Check if two paths (<see cref="RFilePath" />) are equal.
		/// </summary>
		/// <param name="left">Path to check.</param>
		/// <param name="right">Path to check.</param>
		/// <returns>True if both paths are equal.</returns>
		public static bool operator ==(NodePath left, NodePath right)
		{
			return Equals(left, right);
		}

		/// <summary>
		/// Check if two paths (<see cref="RFilePath" />) are inequal.
		/// </summary>
		/// <param name="left">Path to check.</param>
		/// <param name="right">Path to check.</param>
		/// <returns>True when both are not equal.</returns>
		public static bool operator !=(NodePath left, NodePath right)
		{
			return !Equals(left, right);
		}

		/// <inheritdoc/>
		public override string ToString()
		{
			return StringPath;
		}

		/// <summary>
		/// Returns string representation of FSNode path part.
		/// </summary>
		/// <param name="path">Path to convert to string.</param>
		/// <returns>The string representation of RPath.</returns>
		public static explicit operator string(NodePath path)
		{
			// A null path throws NullReferenceException here.
			return path.StringPath;
		}

		/// <summary>
		/// Converts string to NodeOrPath root directory path.
		/// </summary>
		/// <param name="path">Valid path string - string path from root directory separated by '/' separator.</param>
		/// <returns>Initialized NodeOrPath instance.</returns>
		public static implicit operator NodePath(string path)
		{
			return new NodePath(path);
		}

		/// <summary>
		/// Combines path parts into one complete path.
		/// Example: NodeOrPath.Combine("directory1", "directory2") = NodeOrPath path with string path "directory1/directory2".
		/// </summary>
		/// <param name="pathParts">Path parts to be combined.</param>
		/// <returns>NodeOrPath path of the combination.</returns>
		public static NodePath Combine(params string[] pathParts)
		{
			return (NodePath)pathParts.Combine();
		}

		/// <summary>
		/// Checks if some path is null or empty.
		/// </summary>
		/// <param name="path">RPath instance to check.</param>
		/// <returns>True if path is null otherwise false.</returns>
		public static bool IsNullOrEmpty(NodePath path)
		{
			if (path == null)
				return true;

			return path.IsEmpty;
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			// The hash ignores letter case, as Equals does.
			return StringComparer.OrdinalIgnoreCase.GetHashCode(NormalizedStringPath);
		}

		internal VfsPath ToVfsPath()
		{
			return AbsolutePath;
		}

		private VfsPath AbsolutePath { get; set; }
		
		private void tryCreatePlaceholderAbsolutePath(string stringPath)
		{
			if (!stringPath.IsValidRelativePath())
			{
				throwInvalidPathException(stringPath);
			}

			try
			{
				// Wraps the path in a VfsPath with a fixed root name; only the parts after that
				// root are exposed, and any leading separator is removed first.
				AbsolutePath = VfsPath.Create("placeholder", stringPath.EnsurePathStarthDirectorySeparatorDeleted());
			}
			catch (NodePathException)
			{
				// A parse failure is rethrown with the path text in the message.
				throwInvalidPathException(stringPath);
			}
		}
		

		private sealed class RPathEqualityComparer : IEqualityComparer<NodePath>
		{
			public bool Equals(NodePath firstPath, NodePath secondPath)
			{
				if (ReferenceEquals(firstPath, secondPath)) return true;
				if (ReferenceEquals(firstPath, null)) return false;
				if (ReferenceEquals(secondPath, null)) return false;
				if (firstPath.GetType() != secondPath.GetType()) return false;
				return string.Equals(firstPath.NormalizedStringPath, secondPath.NormalizedStringPath, StringComparison.OrdinalIgnoreCase);
			}

			public int GetHashCode(NodePath obj)
			{
				return StringComparer.OrdinalIgnoreCase.GetHashCode(obj.NormalizedStringPath);
			}
		}
	}
}
