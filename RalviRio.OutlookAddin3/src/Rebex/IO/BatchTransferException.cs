using System;

namespace Rebex.IO
{
	/// <summary>
	/// Represents an exception thrown in chain of batch transfer/delete events.
	/// </summary>
	internal class BatchTransferException : Exception
	{
		/// <inheritdoc />
		public BatchTransferException(Exception inner) : this(inner.Message, inner)
		{
		}

		/// <inheritdoc />
		public BatchTransferException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
