using System.Collections.Generic;

/// <summary>
/// The outcome of one folder of a worker run, with the items that failed in it.
/// </summary>
internal interface FolderResultBase {
	string DisplayText { get; }
	string ErrorMessage { get; }
	string ErrorDetails { get; }
	IEnumerable< ItemResultBase > GetItemsWithErrors();
}
