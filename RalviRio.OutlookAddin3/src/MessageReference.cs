/// <summary>
/// Where the server archived one message. The server's remote interface names it; the add-in calls none of its members.
/// </summary>
internal sealed class MessageReference
{
}
