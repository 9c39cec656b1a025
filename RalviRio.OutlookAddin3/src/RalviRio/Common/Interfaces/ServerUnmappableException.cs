using System;
using System.Collections.Generic;

namespace RalviRio.Common.Interfaces;

/// <summary>
/// Thrown if elements cannot be mapped.
/// </summary>
[Serializable]
public class ServerUnmappableException : UserErrorException
{
    /// <summary>
    /// Create a new exception with a message.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    public ServerUnmappableException(string message)
        : base(message)
    { }

    /// <summary>
    /// Create a new exception with a message and the inner exception.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    /// <param name="innerException">Original exception</param>
    public ServerUnmappableException(string message, Exception innerException)
        : base(message, innerException)
    { }

    /// <summary>
    /// Create a new unmapable exception, consisting of all given objects.
    /// </summary>
    /// <param name="objectLists">The objects that cannot be mapped.</param>
    public ServerUnmappableException(params IEnumerable<string>[] objectLists) : base(FormatMessage(objectLists))
    { }

    /// <summary>
    /// Null lists and null names are skipped, and repeats are listed once by ordinal comparison.
    /// For example, {"a","b"} and {"a",null} give the resource text + " a, b".
    /// </summary>
    private static string FormatMessage(IEnumerable<string>[] objectLists)
    {
        StringList sl = new StringList();
        foreach (var objectList in objectLists)
        {
            if (objectList != null)
            {
                foreach (string o in objectList)
                {
                    if (o != null)
                    {
                        sl.AddIfNotInList(o, StringComparison.Ordinal);
                    }
                }
            }
        }
        return SR.ServerUnmappableException + " " + sl.Implode(", ");
    }

    /// <summary>
    /// Returns the name of the class that produced the error.
    /// </summary>
    public override string GetClassName()
    {
        // The name is a literal and does not follow renames of the class.
        return "ServerUnmappableException";
    }
}
