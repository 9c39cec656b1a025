/// <summary>
/// The outcome of one item (message or file) of a worker run.
/// </summary>
internal interface ItemResultBase {
	string DisplayText { get; }
	string ErrorMessage { get; }
	string ErrorDetails { get; }
}
