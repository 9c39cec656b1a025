using System;

namespace RalviRio.Common.Interfaces;

/// <summary>
/// Thrown if there is an error during archiving.
/// </summary>
[Serializable]
public class ServerArchivingNotPossibleException : ServerException
{
    /// <summary>
    /// Create a new Exception with only a message.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    public ServerArchivingNotPossibleException(string message)
        : base(message, ApiErrorCode.ArchivingNotPossible)
    { }

    /// <summary>
    /// Create a new Exception with a message and the inner exception.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    /// <param name="innerException">Original exception</param>
    public ServerArchivingNotPossibleException(string message, Exception innerException)
        : base(message, ApiErrorCode.ArchivingNotPossible, innerException)
    { }

    /// <summary>
    /// Returns the name of the class that produced the error.
    /// </summary>
    public override string GetClassName()
    {
        // The name is a literal and does not follow renames of the class.
        return "ServerArchivingNotPossibleException";
    }
}
