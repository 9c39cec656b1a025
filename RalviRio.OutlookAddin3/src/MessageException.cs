/// <summary>
/// Exception carrying only a message string, with no inner exception.
/// </summary>
internal sealed class MessageException : System.Exception
{
    public MessageException(string message) : base(message)
    {
    }
}
