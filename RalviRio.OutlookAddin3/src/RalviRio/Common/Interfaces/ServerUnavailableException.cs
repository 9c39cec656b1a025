using System;

namespace RalviRio.Common.Interfaces;

/// <summary>
/// Thrown if the server is unavailable.
/// </summary>
[Serializable]
public class ServerUnavailableException : ServerAbortException
{
    /// <summary>
    /// Create a new exception with only a message.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    public ServerUnavailableException(string message)
        : base(message, ApiErrorCode.Unavailable)
    { }

    /// <summary>
    /// Create a new exception with a message and the inner exception.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    /// <param name="innerException">Original exception</param>
    public ServerUnavailableException(string message, Exception innerException)
        : base(message, ApiErrorCode.Unavailable, innerException)
    { }

    /// <summary>
    /// Returns the name of the class that produced the error.
    /// </summary>
    public override string GetClassName()
    {
        // The name is a literal and does not follow renames of the class.
        return "ServerUnavailableException";
    }
}
