using System;

namespace RalviRio.Common.Interfaces;

/// <summary>
/// Thrown if a search was not found.
/// </summary>
[Serializable]
public class SearchNotFoundException : ServerException
{
    /// <summary>
    /// Create a new exception with only a message.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    public SearchNotFoundException(string message)
        : base(message, ApiErrorCode.ResourceNotFound)
    { }

    /// <summary>
    /// Returns the name of the class that produced the error.
    /// </summary>
    public override string GetClassName()
    {
        return "SearchNotFoundException";
    }
}
