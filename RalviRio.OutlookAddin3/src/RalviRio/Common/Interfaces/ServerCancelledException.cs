using System;

namespace RalviRio.Common.Interfaces;

/// <summary>
/// Thrown if a running request is cancelled by the user.
/// </summary>
[Serializable]
public class ServerCancelledException : ServerAbortException
{
    /// <summary>
    /// Create a new exception with only a message.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    public ServerCancelledException(string message)
        : base(message, ApiErrorCode.RequestCancelled)
    { }

    /// <summary>
    /// Create a new exception with a message and the inner exception.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    /// <param name="innerException">Original exception</param>
    public ServerCancelledException(string message, Exception innerException)
        : base(message, ApiErrorCode.RequestCancelled, innerException)
    { }

    /// <summary>
    /// Create a new exception with a default message.
    /// </summary>
    public ServerCancelledException()
        : this("The process has been cancelled.")
    { }

    /// <summary>
    /// Returns the name of the class that produced the error.
    /// </summary>
    public override string GetClassName()
    {
        // The name is a literal. SilentServerCancelledException uses the same error code but
        // returns its own name.
        return "ServerCancelledException";
    }
}
