/*
 * Wraps a node's stream in a VfsContentStream so that, when the stream is closed after a write,
 * its content is set back on the node.
 */
namespace Rebex.IO.FileSystem.Internal
{
	#region Using Directives
	using System;
	using System.IO;
	#endregion

	#region Internal Types
	internal static class StreamExtensions
	{
		public static Stream SetVfsNodeContentWhenStreamIsDisposed(this Stream originalStream, IVfsNode vfsNode, NodeContent content)
		{
			if (originalStream == null)
			{
				throw new ArgumentNullException(nameof(originalStream));
			}

			if (vfsNode == null)
			{
				throw new ArgumentNullException(nameof(vfsNode));
			}

			// A stream that is already a VfsContentStream is returned as is, and the given node
			// and content are ignored.
			return originalStream as VfsContentStream ?? new VfsContentStream(originalStream, content, vfsNode);
		}
	}
	#endregion
}
