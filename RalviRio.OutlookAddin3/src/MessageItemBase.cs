/// <summary>
/// One line a worker run wrote to its report.
/// </summary>
internal interface MessageItemBase {
	MessageSeverity Type { get; }
	string Text { get; }
	bool IsSubItem { get; }
}
