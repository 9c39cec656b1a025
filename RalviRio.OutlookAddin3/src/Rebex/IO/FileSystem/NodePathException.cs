using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Rebex.IO.FileSystem
{
	/// <summary>
	/// Represents exception for path operations in file system.
	/// </summary>
	[Serializable]
	[ComVisible(false)]
	public class NodePathException : FileSystemException
	{
		/// <inheritdoc/>
		public NodePathException()
			: base()
		{
		}

		/// <inheritdoc/>
		public NodePathException(string message)
			: base(message)
		{
		}

		/// <inheritdoc/>
		public NodePathException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <inheritdoc/>
		protected NodePathException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
