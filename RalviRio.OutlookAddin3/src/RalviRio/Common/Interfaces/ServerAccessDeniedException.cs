using System;

namespace RalviRio.Common.Interfaces;

/// <summary>
/// Thrown if user does not have needed rights for the request.
/// </summary>
[Serializable]
public class ServerAccessDeniedException : ServerException
{
    /// <summary>
    /// Create a new exception with only a message.
    /// </summary>
    public ServerAccessDeniedException()
        : this("Access denied.")
    { }

    /// <summary>
    /// Create a new exception with only a message.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    public ServerAccessDeniedException(string message)
        : base(message, ApiErrorCode.AccessDenied)
    { }

    /// <summary>
    /// Create a new Exception with a message and the inner exception.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    /// <param name="innerException">Original exception</param>
    public ServerAccessDeniedException(string message, Exception innerException)
        : base(message, ApiErrorCode.AccessDenied, innerException)
    { }

    /// <summary>
    /// Returns the name of the class that produced the error.
    /// </summary>
    public override string GetClassName()
    {
        // The name is a literal and does not follow renames of the class.
        return "ServerAccessDeniedException";
    }
}
