using System;

namespace RalviRio.Common.Interfaces;

/// <summary>
/// Thrown if a login requires OpenID Connect.
/// </summary>
[Serializable]
public class ServerLoginOpenIDConnectRequiredException : ServerLoginFailedException
{
    /// <summary>
    /// Create a new <see cref="ServerLoginOpenIDConnectRequiredException"/>.
    /// </summary>
    public ServerLoginOpenIDConnectRequiredException()
    { }

    /// <summary>
    /// Create a new <see cref="ServerLoginOpenIDConnectRequiredException"/> with given description of error.
    /// </summary>
    /// <param name="message">Description of error</param>
    public ServerLoginOpenIDConnectRequiredException(string message)
        : base(message)
    { }

    /// <summary>
    /// Create a new <see cref="ServerLoginOpenIDConnectRequiredException"/> with given description of error and inner exception.
    /// </summary>
    /// <param name="message">Description of error</param>
    /// <param name="innerException">Inner exception</param>
    public ServerLoginOpenIDConnectRequiredException(string message, Exception innerException)
        : base(message, innerException)
    { }

    /// <summary>
    /// Returns the name of the class that produced the error.
    /// </summary>
    public override string GetClassName()
    {
        // The name is a literal and does not follow renames of the class.
        return "ServerLoginOpenIDConnectRequiredException";
    }
}
