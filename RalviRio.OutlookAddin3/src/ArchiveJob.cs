/// <summary>
/// One archiving job handed to the server with a message to archive. The server's remote interface names it; the add-in calls none of its members.
/// </summary>
internal sealed class ArchiveJob
{
}
