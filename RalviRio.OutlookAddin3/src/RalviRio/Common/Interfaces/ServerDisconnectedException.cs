using System;

namespace RalviRio.Common.Interfaces;

/// <summary>
/// Thrown when running request is forcibly disconnected by the user
/// </summary>
[Serializable]
public class ServerDisconnectedException : ServerAbortException
{
    /// <summary>
    /// Create a new exception with only a message.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    public ServerDisconnectedException(string message)
        : base(message, ApiErrorCode.Disconnected)
    { }

    /// <summary>
    /// Create a new exception with a message and the inner exception.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    /// <param name="innerException">Original exception</param>
    public ServerDisconnectedException(string message, Exception innerException)
        : base(message, ApiErrorCode.Disconnected, innerException)
    { }

    /// <summary>
    /// Create a new Exception with a default message.
    /// </summary>
    public ServerDisconnectedException()
        : this("The server connection has been disconnected.")
    { }

    /// <summary>
    /// Returns the name of the class that produced the error.
    /// </summary>
    public override string GetClassName()
    {
        // The name is a literal and does not follow renames of the class.
        return "ServerDisconnectedException";
    }
}
