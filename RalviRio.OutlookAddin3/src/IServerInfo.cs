/// <summary>
/// Exposes a read-only server name string.
/// </summary>
internal interface IServerInfo
{
	string ServerName
	{
		get;
	}
}
