using System;

namespace RalviRio.Common.Interfaces;

/// <summary>
/// Thrown if a operation is successful but the clint didn't complete the request in time. All already done actions are kept.
/// </summary>
[Serializable]
public class ServerTimeoutException : ServerException
{
    /// <summary>
    /// Create a new exception with only a message.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    public ServerTimeoutException(string message)
        : base(message, ApiErrorCode.TimeoutExpired)
    { }

    /// <summary>
    /// Create a new exception with a message and the inner exception.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    /// <param name="innerException">Original exception</param>
    public ServerTimeoutException(string message, Exception innerException)
        : base(message, ApiErrorCode.TimeoutExpired, innerException)
    { }

    /// <summary>
    /// Returns the name of the class that produced the error.
    /// </summary>
    public override string GetClassName()
    {
        // The name is a literal and does not follow renames of the class.
        return "ServerTimeoutException";
    }
}
