using System;

namespace RalviRio.Common.Interfaces;

/// <summary>
/// Thrown if a error occurs, occurred because of incorrect the user should repeat the request with new parameters (incorrect data, password, ...).
/// </summary>
[Serializable]
public class UserErrorException : ServerException
{
    /// <summary>
    /// Create a new Exception with only a message.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    public UserErrorException(string message)
        : this(message, ApiErrorCode.GenericUserError)
    { }

    /// <summary>
    /// Create a new Exception with a message and the error code.
    /// </summary>
    /// <param name="message">Error message</param>
    /// <param name="errorCode">An applicable error code (ApiErrorCode.LicenseExpired or ApiErrorCode.LicenseError)</param>
    public UserErrorException(string message, ApiErrorCode errorCode)
        : base(message, errorCode)
    {
    }

    /// <summary>
    /// Create a new Exception with a message and the inner exception.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    /// <param name="innerException">Original exception</param>
    public UserErrorException(string message, Exception innerException)
        : this(message, ApiErrorCode.GenericUserError, innerException)
    { }

    /// <summary>
    /// Create a new Exception with a message and the inner exception.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    /// <param name="errorCode">An applicable error code (ApiErrorCode.LicenseExpired or ApiErrorCode.LicenseError)</param>
    /// <param name="innerException">Original exception</param>
    public UserErrorException(string message, ApiErrorCode errorCode, Exception innerException)
        : base(message, errorCode, innerException)
    { }

    /// <summary>
    /// Returns the name of the class that produced the error.
    /// </summary>
    public override string GetClassName()
    {
        // The name is a literal and does not follow renames of the class.
        return "UserErrorException";
    }
}
