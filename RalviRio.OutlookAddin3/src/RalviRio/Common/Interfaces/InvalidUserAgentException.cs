using System;

namespace RalviRio.Common.Interfaces;

/// <summary>
/// Exception that is thrown if the sent UserAgent is not accepted for some reason.
/// </summary>
[Serializable]
public class InvalidUserAgentException : UserErrorException
{
    /// <summary>
    /// Create a new exception with only a message.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    public InvalidUserAgentException(string message)
        : base(message, ApiErrorCode.BadRequest)
    { }

    /// <summary>
    /// Create a new exception with a message and the inner exception.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    /// <param name="innerException">Original exception</param>
    public InvalidUserAgentException(string message, Exception innerException)
        : this(message, ApiErrorCode.BadRequest, innerException)
    { }

    /// <summary>
    /// Create a new exception with a message and the inner exception.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    /// <param name="innerException">Original exception</param>
    /// <param name="errorCode">The found error code.</param>
    public InvalidUserAgentException(string message, ApiErrorCode errorCode, Exception innerException)
        : base(message, errorCode, innerException)
    { }

    /// <summary>
    /// Returns the name of the class that produced the error.
    /// </summary>
    public override string GetClassName()
    {
        // The name is a literal, so renaming the class does not change what is returned.
        return "InvalidUserAgentException";
    }
}
