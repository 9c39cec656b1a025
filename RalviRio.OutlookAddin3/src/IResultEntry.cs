/// <summary>
/// An entry of a worker's result list, folder or item, as it is shown to the user.
/// </summary>
internal interface IResultEntry {
	string DisplayText { get; }
}
