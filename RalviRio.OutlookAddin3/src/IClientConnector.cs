/// <summary>
/// Declares a connect call that takes the launcher version, and a stream download keyed by a client
/// ID string.
/// </summary>
internal interface IClientConnector
{
	string Connect(string clientLauncherVersion);

	System.IO.Stream Download(string clientUniqueID);
}
