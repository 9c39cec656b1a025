using System;
using System.Linq;

namespace RalviRio.Common.Interfaces;

/// <summary>
/// Thrown if an unknown instance is requested.
/// </summary>
[Serializable]
public class ServerUnknownInstanceException : ServerException
{
    /// <summary>
    /// Create a new object of this class from a given instance id.
    /// </summary>
    /// <param name="instanceID">An instance id.</param>
    /// <returns>An (unthrown) object of this class.</returns>
    public static ServerUnknownInstanceException FromInstanceID(string instanceID)
    {
        // The id is put into the message as given, with no quoting.
        return new ServerUnknownInstanceException("Unknown instance " + instanceID + ".");
    }

    /// <summary>
    /// Create a new exception with only a message.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    public ServerUnknownInstanceException(string message)
        : base(message, ApiErrorCode.UnknownInstance)
    { }

    /// <summary>
    /// Create a new exception with a message and the inner exception.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    /// <param name="innerException">Original exception</param>
    public ServerUnknownInstanceException(string message, Exception innerException)
        : base(message, ApiErrorCode.UnknownInstance, innerException)
    { }

    /// <summary>
    /// Returns the name of the class that produced the error.
    /// </summary>
    public override string GetClassName()
    {
        return "ServerUnknownInstanceException";
    }
}
