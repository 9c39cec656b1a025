using System;

namespace RalviRio.Common.Interfaces;

/// <summary>
/// Thrown if the requested user has MFA enabled but is using an outdated Outlook Plugin.
/// IMPORTANT NOTICE: THE OUTLOOK PLUGIN ANSWERS TO THIS EXCEPTION AND PRESENTS A SPECIAL DIALOG TO THE USER - DO NOT DELETE OR RENAME!
/// </summary>
[Serializable]
public class OutlookAddinUpgradeRequiredMfaException : UserErrorException
{
    /// <summary>
    /// Create a new exception with only a message.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    public OutlookAddinUpgradeRequiredMfaException(string message)
        : base(message, ApiErrorCode.AuthenticationFailed)
    { }
    
    /// <summary>
    /// Create a new Exception with a message and the inner exception.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    /// <param name="innerException">Original exception</param>
    public OutlookAddinUpgradeRequiredMfaException(string message, Exception innerException)
        : base(message, ApiErrorCode.AuthenticationFailed, innerException)
    { }

    /// <summary>
    /// Returns the name of the class that produced the error.
    /// </summary>
    public override string GetClassName()
    {
        // The name is a literal. Renaming the class does not change the string sent.
        return "OutlookAddinUpgradeRequiredMfaException";
    }
}
