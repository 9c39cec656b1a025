using System.Collections.Generic;
using RalviRio.Common.WorkerFramework;

/// <summary>
/// The report of one worker run: its outcome, its messages, the folders that had errors and the
/// reports of the runs it started.
/// </summary>
internal interface IReport {
	string ProfileName { get; }
	WorkerResultStatus ResultType { get; }
	string ResultMessage { get; }
	IEnumerable< MessageItemBase > GetMessages();
	IEnumerable< FolderResultBase > GetFoldersWithErrors();
	IEnumerable< IReport > GetChildReports();
}
