using System;

namespace RalviRio.Common.Interfaces;

/// <summary>
/// Thrown if a running request is silently cancelled by the watchdog.
/// </summary>
/// <remarks>
/// Internal use only.
/// </remarks>
[Serializable]
public class SilentServerCancelledException : ServerAbortException
{
    /// <summary>
    /// Create a new exception with only a message.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    public SilentServerCancelledException(string message)
        : base(message, ApiErrorCode.RequestCancelled)
    { }

    /// <summary>
    /// Create a new exception with a message and the inner exception.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    /// <param name="innerException">Original exception</param>
    public SilentServerCancelledException(string message, Exception innerException)
        : base(message, ApiErrorCode.RequestCancelled, innerException)
    { }

    /// <summary>
    /// Create a new exception with a default message.
    /// </summary>
    public SilentServerCancelledException()
        : this("The process has been silently canceled.")
    { }

    /// <summary>
    /// Returns the name of the class that produced the error.
    /// </summary>
    public override string GetClassName()
    {
        // The name is a literal. It has the same error code as ServerCancelledException but a
        // different name.
        return "SilentServerCancelledException";
    }
}
