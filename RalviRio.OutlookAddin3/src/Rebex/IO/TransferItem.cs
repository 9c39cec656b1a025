using System;
using Rebex.Net.Channels;
using Rebex.Tasks;

namespace Rebex.IO
{
	/// <summary>
	/// Representation of the item which is sent (local/virtual file).
	/// </summary>
	internal class TransferItem : FileSystemItem
	{
		/// <summary>
		/// Name and path are kept apart from the inner item, so the item can appear under a name
		/// and path different from the inner item's.
		/// </summary>
		FileSystemItem _inner;
		string _name;
		string _path;

		/// <summary>
		/// Constructs new <see cref="TransferItem"/> from local item.
		/// </summary>
		public TransferItem(LocalItem item) : this(item, item.Name, item.FullPath)
		{
		}

		/// <summary>
		/// Constructs new <see cref="TransferItem"/> from an inner item
		/// with the given name and path.
		/// </summary>
		public TransferItem(FileSystemItem inner, string name, string path)
		{
			_inner = inner;
			_name = name;
			_path = path;
		}
		
		/// <summary>
		/// Method used for creating artificial items.
		/// </summary>
		public static TransferItem GetArtificialDirectoryItem(string path)
		{
			// For an artificial directory, the given path serves as both name and path, for the
			// wrapper and for the inner item.
			return new TransferItem(
				ArtificialItem.GetDirectory(path, path),
				path,
				path
			);
		}

		/// <summary>
		/// Inner item.
		/// </summary>
		public FileSystemItem Item
		{
			get { return _inner; }
		}

		/// <summary>
		/// Gets value indicating whether the item is virtual (resp. artificial).
		/// </summary>
		public bool IsArtificial
		{
			// Artificial status depends only on the inner item's type.
			get { return _inner is ArtificialItem; }
		}
		
		/// <summary>
		/// Original item if the item is a link and has been copied with FollowLinks set to true.
		/// </summary>
		public FileSystemItem OriginalLink { get; set; }

		/// <inheritdoc />
		public override string Name
		{
			get { return _name; }
		}

		/// <inheritdoc />
		public override string Path
		{
			get { return _path; }
		}

		/// <inheritdoc />
		public override bool IsLink
		{
			// The item also counts as a link when it stands in for a followed link (OriginalLink
			// set), even if the inner item is not a link.
			get { return _inner.IsLink || OriginalLink != null; }
		}

		/// <inheritdoc />
		public override long Length
		{
			// Length, kind and timestamps always come from the inner item. Only name and path are
			// overridden.
			get { return _inner.Length; }
		}

		/// <inheritdoc />
		public override bool IsFile
		{
			get { return _inner.IsFile; }
		}

		/// <inheritdoc />
		public override bool IsDirectory
		{
			get { return _inner.IsDirectory; }
		}

		/// <inheritdoc />
		protected override DateTime? GetLastWriteTime()
		{
			return _inner.LastWriteTime;
		}

		/// <inheritdoc />
		protected override DateTime? GetLastAccessTime()
		{
			return _inner.LastAccessTime;
		}

		/// <inheritdoc />
		protected override DateTime? GetCreationTime()
		{
			return _inner.CreationTime;
		}

		/// <inheritdoc />
		public override string ToString()
		{
			return _path;
		}
	}
}
