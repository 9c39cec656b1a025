/// <summary>
/// The state of one archiving profile as the server reports it. The server's remote interface names it; the add-in calls none of its members.
/// </summary>
internal sealed class ProfileStatus
{
}
