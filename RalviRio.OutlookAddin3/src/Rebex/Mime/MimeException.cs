using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Rebex.Mime
{
	/// <summary>
	/// MIME message or part exception.
	/// </summary>
	/// <remarks>
	/// <p>
	/// <b>MimeException</b> provides general (undifferentiated) exception for
	/// MIME stream processing errors. It is extension of Exception class
	/// with MIME processing specifics.
	/// </p>
	/// <p>
	/// As any other Exception, MimeException can act as inner exception,
	/// providing additional detail of a specific error condition.
	/// </p>
	/// </remarks>
	[ComVisible(false)]
	[Serializable]
	public class MimeException : Exception
	{
		/// <summary>
		/// All state lives in Exception.Data rather than in fields, so the base serialization
		/// constructor restores it without extra code.
		/// </summary>
		const string X_Status = "Status";
		const string X_Message = "Message";
		const string X_Position = "Position";

		/// <summary>
		/// Gets the type of an exception.
		/// </summary>
		public MimeExceptionStatus Status
		{
			get
			{
				// Falls back to UnspecifiedError when the entry is missing or has another type.
				object o = this.Data[X_Status];
				if (o is MimeExceptionStatus)
					return (MimeExceptionStatus) o;
				return MimeExceptionStatus.UnspecifiedError;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MimeException"/> class with serialized data.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
		/// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
		protected MimeException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MimeException"/> class.
		/// </summary>
		public MimeException()
			: this("Unspecified MIME error.", null, MimeExceptionStatus.UnspecifiedError, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MimeException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">Message text to describe the exception.</param>
		public MimeException(string message)
			: this(message, null, MimeExceptionStatus.UnspecifiedError, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MimeException"/> class with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">Message text to describe the exception.</param>
		/// <param name="inner">The exception that is the cause of the current exception. If the innerException parameter is not a null reference, the current exception is raised in a catch block that handles the inner exception.</param>
		public MimeException(string message, Exception inner)
			: this(message, null, MimeExceptionStatus.UnspecifiedError, inner)
		{
		}

		internal MimeException(string msg, MimeExceptionStatus status)
			: this(msg, null, status, null)
		{
		}

		internal MimeException(string msg, MimeExceptionStatus status, Exception inner)
			: this(msg, null, status, inner)
		{
		}

		MimeException(string msg, string data, MimeExceptionStatus status, Exception inner)
			: base(msg, inner)
		{
			this.Data[X_Message] = msg;
			this.Data[X_Status] = status;
		}

		/// <summary>
		/// Reads 0 when no position was stored, as with every constructor except the header one.
		/// </summary>
		int Position
		{
			get
			{
				object o = this.Data[X_Position];
				if (o is int)
					return (int) o;
				return 0;
			}
		}

		/// <summary>
		/// Message that describes the current exception.
		/// </summary>
		public override string Message
		{
			// Read from Data so that AppendMessage can change the text after construction. Returns
			// null if the entry is missing or not a string.
			get { return this.Data[X_Message] as string; }
		}

		internal void AppendMessage(string addition)
		{
			// Trailing periods are dropped before appending, e.g. "Bad header." plus " in part 2."
			// gives "Bad header in part 2."
			this.Data[X_Message] = this.Message.TrimEnd('.') + addition;
		}

		static string CreateMessage(string message, int position)
		{
			// A negative position leaves the text unchanged, while zero is still appended. For
			// example, ("Invalid token.", 12) gives "Invalid token at position 12."
			if (position >= 0)
			{
				message = message.TrimEnd('.');
				message = message + " at position " + position + ".";
			}
			return message;
		}

		internal static MimeException CreateHeaderException(int position, string message)
		{
			return new MimeException(position, message, null);
		}

		internal static MimeException CreateHeaderException(int position, string message, Exception inner)
		{
			return new MimeException(position, message, inner);
		}

		MimeException(int position, string message, Exception inner)
			: base(CreateMessage(message, position), inner)
		{
			this.Data[X_Position] = position;
			// base.Message is the text already formatted by CreateMessage, so Message includes the
			// position.
			this.Data[X_Message] = base.Message;
			this.Data[X_Status] = MimeExceptionStatus.HeaderParserError;
		}
	}
}
