/*
 * Exception type with the usual constructor set, including the serialization one; it adds nothing
 * beyond what Exception provides.
 */
using System;
using System.Runtime.Serialization;

namespace Rebex.AsyncHelpers
{
	internal class AsyncWaitFailedException : Exception
	{
		public AsyncWaitFailedException()
		{
		}

		public AsyncWaitFailedException(string message)
			: base(message)
		{
		}

		public AsyncWaitFailedException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected AsyncWaitFailedException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
