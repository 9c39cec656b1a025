using System.Runtime.Serialization;

namespace Rebex.Net
{
	/// <summary>
	/// Base type for all Rebex Network Library exceptions.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public abstract class NetworkSessionException : System.Exception
	{
		/// <summary>
		/// Creates a new NetworkSessionException with the specified error message.
		/// </summary>
		public NetworkSessionException(string message)
			: this(message, null)
		{
			// noop
		}

		/// <summary>
		///		Creates a new NetworkSessionException.
		/// </summary>
		/// <param name="message">The message to associate with the exception.</param>
		/// <param name="innerException">The exception to be wrapped.</param>
		public NetworkSessionException(string message, System.Exception innerException) : base(message, innerException)
		{
			// noop
		}

		#region Serialization

		/// <summary>
		///		Creates a new NetworkSessionException with the specified <see cref="SerializationInfo"/> and 
		///		<see cref="StreamingContext"/>.
		/// </summary>
		/// <param name="info">SerializationInfo containing the data for the exception.</param>
		/// <param name="context">StreamingContext containing context info for the exception.</param>
		protected NetworkSessionException(
			SerializationInfo info,
			StreamingContext context)
			: base(info, context)
		{
			// noop
		}

		#endregion

		/// <summary>
		///		Gets the logical status of the exception.
		/// </summary>
		public NetworkSessionExceptionStatus Status
		{
			get
			{
				// The values live in Exception.Data, so base serialization carries them and the
				// serialization constructor needs no extra fields.
				object obj = this.Data["Status"];
				// Yields UnclassifiableError when Status was never set or Data holds another type
				// under this key.
				if (obj is NetworkSessionExceptionStatus)
					return (NetworkSessionExceptionStatus)obj;
				else
					return NetworkSessionExceptionStatus.UnclassifiableError;
			}
			protected set
			{
				// Only derived exceptions can classify themselves.
				this.Data["Status"] = value;
			}
		}

		/// <summary>
		/// Gets the protocol-specific code which ended with exception.
		/// </summary>
		public string ProtocolCode
		{
			// Yields null when never set or when the stored value is not a string.
			get { return this.Data["ProtocolCode"] as string; }
			protected set { this.Data["ProtocolCode"] = value; }
		}

		/// <summary>
		/// Gets the protocol-specific message which ended with exception.
		/// </summary>
		public string ProtocolMessage
		{
			get { return this.Data["ProtocolMessage"] as string; }
			protected set { this.Data["ProtocolMessage"] = value; }
		}
	}
}
