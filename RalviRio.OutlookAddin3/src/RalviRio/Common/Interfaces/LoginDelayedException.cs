using System;
using System.IO;

namespace RalviRio.Common.Interfaces;

/// <summary>
/// Exception thrown if a login delay apply.
/// </summary>
[Serializable]
public class LoginDelayedException : UserErrorException, IInnerSerializableException
{
    /// <summary>
    /// The initial delayed login time until the details of this user are refused.
    /// </summary>
    public int DelayedBySeconds { get; set; }

    /// <summary>
    /// Create a new exception with only a message.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    public LoginDelayedException(string message)
        : base(message, ApiErrorCode.LoginDelayed)
    { }

    /// <summary>
    /// Create a new exception with a message and a timer for the delayed login.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    /// <param name="delayedBySeconds">The initial delayed login time until the details of this user are refused.</param>
    public LoginDelayedException(string message, int delayedBySeconds)
        : base(message, ApiErrorCode.LoginDelayed)
    {
        DelayedBySeconds = delayedBySeconds;
    }

    /// <summary>
    /// Create a new exception with a message and the inner exception.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    /// <param name="innerException">Original exception</param>
    public LoginDelayedException(string message, Exception innerException)
        : base(message, ApiErrorCode.LoginDelayed, innerException)
    { }

    /// <summary>
    /// Create a new exception with a message and a timer for the delayed login and the inner exception.
    /// </summary>
    /// <param name="message">User friendly description identifying the problem.</param>
    /// <param name="innerException">Original exception</param>
    /// <param name="delayedBySeconds">The initial delayed login time until the details of this user are refused.</param>
    public LoginDelayedException(string message, int delayedBySeconds, Exception innerException)
        : base(message, ApiErrorCode.LoginDelayed, innerException)
    {
        DelayedBySeconds = delayedBySeconds;
    }

    /// <summary>
    /// Deserialize inner part
    /// </summary>
    public void DeserializeInner(BinaryReader reader)
    {
        // Must read exactly what SerializeInner writes, one variable-length Int32, or the data
        // that follows will be misaligned.
        DelayedBySeconds = BinaryStreamHelper.ReadVInt32(reader);
    }

    /// <summary>
    /// Serialize inner part
    /// </summary>
    public void SerializeInner(BinaryWriter writer)
    {
        BinaryStreamHelper.WriteVInt32(writer, DelayedBySeconds);
    }

    /// <summary>
    /// Returns the name of the class that produced the error.
    /// </summary>
    public override string GetClassName()
    {
        return "LoginDelayedException";
    }
}
