using System;

namespace RalviRio.Common.Interfaces;

/// <summary>
/// Base of the errors that end a running request before it completes: cancelled, disconnected or unavailable.
/// </summary>
[Serializable]
public class ServerAbortException : ServerException
{
    /// <summary>
    /// Create a new exception with a message and an error code.
    /// </summary>
    public ServerAbortException(string message, ApiErrorCode errorCode)
        : base(message, errorCode)
    { }

    /// <summary>
    /// Create a new exception with a message, an error code and the inner exception.
    /// </summary>
    public ServerAbortException(string message, ApiErrorCode errorCode, Exception innerException)
        : base(message, errorCode, innerException)
    { }

    /// <summary>
    /// Returns the name of the class that produced the error.
    /// </summary>
    public override string GetClassName()
    {
        return "ServerAbortException";
    }
}
