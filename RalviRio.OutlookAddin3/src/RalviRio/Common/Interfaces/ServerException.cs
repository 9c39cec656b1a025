using System;
using System.IO;
using System.Reflection;

namespace RalviRio.Common.Interfaces;

/// <summary>
/// Base of the errors the server reports to its callers. An error crosses the connection as its
/// class name, message, error code and server-side details, and is raised again on the other side
/// as the same class when this assembly holds it.
/// </summary>
[Serializable]
public class ServerException : Exception
{
    private const string Signature = "SREX1";

    /// <summary>
    /// Create a new exception with a message and an error code.
    /// </summary>
    public ServerException(string message, ApiErrorCode errorCode)
        : base(message)
    {
        ErrorCode = errorCode;
    }

    /// <summary>
    /// Create a new exception with a message, an error code and the inner exception.
    /// </summary>
    public ServerException(string message, ApiErrorCode errorCode, Exception innerException)
        : base(message, innerException)
    {
        ErrorCode = errorCode;
    }

    /// <summary>
    /// Numeric code of the error, part of the wire contract.
    /// </summary>
    public ApiErrorCode ErrorCode { get; private set; }

    /// <summary>
    /// What the server wrote about the error on its side (type and stack), or null.
    /// </summary>
    public string ServerExceptionInfo { get; set; }

    /// <summary>
    /// Returns the name of the class that produced the error.
    /// </summary>
    public virtual string GetClassName()
    {
        return "ServerException";
    }

    /// <summary>
    /// Writes any exception; one that is no ServerException goes as a generic internal error.
    /// </summary>
    public static void Serialize(BinaryWriter writer, Exception exception)
    {
        if (exception == null)
            throw new ArgumentNullException(nameof(exception));

        var serverException = exception as ServerException;
        BinaryStreamHelper.WriteSignature(writer, Signature);
        BinaryWriteHelper.MSWriteString(writer, serverException != null ? serverException.GetClassName() : "ServerException");
        BinaryWriteHelper.MSWriteString(writer, exception.Message);
        BinaryWriteHelper.MSWriteVInt32(writer, (int)(serverException != null ? serverException.ErrorCode : ApiErrorCode.GenericInternalError));
        BinaryWriteHelper.MSWriteString(writer, serverException != null && serverException.ServerExceptionInfo != null ? serverException.ServerExceptionInfo : exception.ToString());

        var inner = exception as IInnerSerializableException;
        writer.Write(inner != null);
        if (inner != null)
            inner.SerializeInner(writer);
    }

    /// <summary>
    /// Reads an exception written by Serialize and returns it, ready to be thrown.
    /// </summary>
    public static Exception Deserialize(BinaryReader reader)
    {
        BinaryStreamHelper.RequireSignature(reader, Signature);
        string className = BinaryReadHelper.MSReadString(reader);
        string message = BinaryReadHelper.MSReadString(reader);
        var errorCode = (ApiErrorCode)BinaryReadHelper.MSReadVInt32(reader);
        string info = BinaryReadHelper.MSReadString(reader);

        ServerException result = CreateByClassName(className, message, errorCode);
        result.ServerExceptionInfo = info;
        if (reader.ReadBoolean())
        {
            var inner = result as IInnerSerializableException;
            if (inner == null)
                throw new InvalidDataException("The exception " + className + " carries data this side cannot read.");
            inner.DeserializeInner(reader);
        }
        return result;
    }

    private static ServerException CreateByClassName(string className, string message, ApiErrorCode errorCode)
    {
        // Only the exceptions of this namespace are created by name; they all take a message.
        Type type = className == null ? null : typeof(ServerException).Assembly.GetType(typeof(ServerException).Namespace + "." + className, false);
        if (type != null && typeof(ServerException).IsAssignableFrom(type) && type != typeof(ServerException))
        {
            ConstructorInfo constructor = type.GetConstructor(new[] { typeof(string) });
            if (constructor != null)
            {
                var created = (ServerException)constructor.Invoke(new object[] { message });
                created.ErrorCode = errorCode;
                return created;
            }
        }
        return new ServerException(message, errorCode);
    }
}
