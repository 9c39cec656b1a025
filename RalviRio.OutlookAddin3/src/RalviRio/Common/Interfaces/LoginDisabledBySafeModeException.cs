using System;

namespace RalviRio.Common.Interfaces;

/// <summary>
/// Exception thrown if login is disabled by safe mode.
/// </summary>
[Serializable]
public class LoginDisabledBySafeModeException : UserErrorException
{
    /// <summary>
    /// Create a new exception with only a message.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    public LoginDisabledBySafeModeException(string message)
        : base(message, ApiErrorCode.LoginDisabledBySafeMode)
    { }

    /// <summary>
    /// Create a new exception with a message and the inner exception.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    /// <param name="innerException">Original exception</param>
    public LoginDisabledBySafeModeException(string message, Exception innerException)
        : base(message, ApiErrorCode.LoginDisabledBySafeMode, innerException)
    { }

    /// <summary>
    /// Returns the name of the class that produced the error.
    /// </summary>
    public override string GetClassName()
    {
        // The name is a literal and does not follow renames of the class.
        return "LoginDisabledBySafeModeException";
    }
}
