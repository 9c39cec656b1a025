using System;

namespace RalviRio.Common.Interfaces;

/// <summary>
/// Thrown if license error occurs
/// </summary>
[Serializable]
public class ServerLicenseException : UserErrorException
{
    /// <summary>
    /// Create a new Exception with only a message.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    public ServerLicenseException(string message)
        : this(message, ApiErrorCode.LicenseError)
    { }

    /// <summary>
    /// Create a new Exception with a message and the error code.
    /// </summary>
    /// <param name="message">Error message</param>
    /// <param name="errorCode">An applicable error code (ApiErrorCode.NoAccess, ApiErrorCode.LicenseExpired, ApiErrorCode.LicenseError)</param>
    public ServerLicenseException(string message, ApiErrorCode errorCode)
        : base(message, errorCode)
    {
    }

    /// <summary>
    /// Create a new Exception with a message and the inner exception.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    /// <param name="innerException">Original exception</param>
    public ServerLicenseException(string message, Exception innerException)
        : this(message, ApiErrorCode.LicenseError, innerException)
    { }

    /// <summary>
    /// Create a new Exception with a message and the inner exception.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    /// <param name="errorCode">An applicable error code (ApiErrorCode.NoAccess, ApiErrorCode.LicenseExpired, ApiErrorCode.LicenseError)</param>
    /// <param name="innerException">Original exception</param>
    public ServerLicenseException(string message, ApiErrorCode errorCode, Exception innerException)
        : base(message, errorCode, innerException)
    { }

    /// <summary>
    /// Returns the name of the class that produced the error.
    /// </summary>
    public override string GetClassName()
    {
        // The name is a literal and does not follow renames of the class.
        return "ServerLicenseException";
    }
}
