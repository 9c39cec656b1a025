using System;

namespace RalviRio.Common.Interfaces;

/// <summary>
/// Thrown if a login failed; either over wrong username, password or TwoFactorCode or if the license or API limit is exhausted.
/// </summary>
[Serializable]
public class ServerLoginFailedException : ServerException
{
    /// <summary>
    /// Create a new exception with only a message.
    /// </summary>
    public ServerLoginFailedException()
        : this("Authentication failed.")
    { }

    /// <summary>
    /// Create a new exception with only a message.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    public ServerLoginFailedException(string message)
        : base(message, ApiErrorCode.AuthenticationFailed)
    { }

    /// <summary>
    /// Create a new exception with a message and the inner exception.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    /// <param name="innerException">Original exception</param>
    public ServerLoginFailedException(string message, Exception innerException)
        : base(message, ApiErrorCode.AuthenticationFailed, innerException)
    { }

    /// <summary>
    /// Returns the name of the class that produced the error.
    /// </summary>
    public override string GetClassName()
    {
        // The name is a literal and does not follow renames of the class.
        return "ServerLoginFailedException";
    }
}
