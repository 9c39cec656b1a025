/// <summary>
/// Policy settings that mandate no server name.
/// </summary>
internal sealed class EmptyPolicySettings : IServerInfo
{
    /// <summary>
    /// Always null, so there is never a mandated server.
    /// </summary>
    public string ServerName { get { return null; } }
}
