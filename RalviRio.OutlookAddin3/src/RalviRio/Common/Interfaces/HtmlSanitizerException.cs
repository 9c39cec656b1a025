using System;

namespace RalviRio.Common.Interfaces;

/// <summary>
/// Thrown if Sanitizing an HTML body has failed.
/// </summary>
[Serializable]
public class HtmlSanitizerException : UserErrorException
{
    /// <summary>
    /// Create a new exception with only a message.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    public HtmlSanitizerException(string message)
        : base(message, ApiErrorCode.HtmlBodySanitizationFailed)
    { }

    /// <summary>
    /// Create a new exception with a message and the error code.
    /// </summary>
    /// <param name="message">Error message</param>
    /// <param name="errorCode">An applicable error code (ApiErrorCode.HtmlBodySanitizationFailed)</param>
    public HtmlSanitizerException(string message, ApiErrorCode errorCode)
        : base(message, errorCode)
    {
    }

    /// <summary>
    /// Create a new Exception with a message and the inner exception.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    /// <param name="innerException">Original exception</param>
    public HtmlSanitizerException(string message, Exception innerException)
        : base(message, ApiErrorCode.HtmlBodySanitizationFailed, innerException)
    { }

    /// <summary>
    /// Create a new Exception with a message and the inner exception.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    /// <param name="errorCode">An applicable error code (ApiErrorCode.HtmlBodySanitizationFailed)</param>
    /// <param name="innerException">Original exception</param>
    public HtmlSanitizerException(string message, ApiErrorCode errorCode, Exception innerException)
        : base(message, errorCode, innerException)
    { }

    /// <summary>
    /// Returns the name of the class that produced the error.
    /// </summary>
    public override string GetClassName()
    {
        // The name is a literal and does not follow renames of the class.
        return "HtmlSanitizerException";
    }
}
