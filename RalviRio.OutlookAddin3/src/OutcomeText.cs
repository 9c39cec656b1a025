using RalviRio.Common;
using RalviRio.Common.WorkerFramework;

/// <summary>
/// Provides formatting methods for the WorkerOutcome class.
/// </summary>
internal static class OutcomeText {

	/// <summary>
	/// Returns a formatted string that summarizes the result description.
	/// </summary>
	public static string Format(WorkerResultStatus type) {
		// This text becomes WorkerOutcome.Message; a status not listed here gives a null message.
		switch (type) {
			case WorkerResultStatus.Succeeded:
				return SR.MWS_Succeeded;

			case WorkerResultStatus.Failed:
				return SR.MWS_Failed;

			case WorkerResultStatus.Cancelled:
				return SR.MWS_Cancelled;

			case WorkerResultStatus.Disconnected:
				return SR.MWS_Disconnected;

			case WorkerResultStatus.ThreadAbort:
				return SR.MWS_ThreadAbort;

			case WorkerResultStatus.CompletedWithErrors:
				return SR.MWS_CompletedWithErrors;

			case WorkerResultStatus.CompletedWithWarnings:
				return SR.MWS_CompletedWithWarnings;

			default:
				return null;
		}
	}

	/// <summary>
	/// Returns a short formatted string that summarizes the type.
	/// </summary>
	public static string FormatShort(WorkerResultStatus type) {
		// Same cases as Format; keep both switches in step when a status is added.
		switch (type) {
			case WorkerResultStatus.Succeeded:
				return SR.MWS_Short_Succeeded;

			case WorkerResultStatus.Failed:
				return SR.MWS_Short_Failed;

			case WorkerResultStatus.Cancelled:
				return SR.MWS_Short_Cancelled;

			case WorkerResultStatus.Disconnected:
				return SR.MWS_Short_Disconnected;

			case WorkerResultStatus.ThreadAbort:
				return SR.MWS_Short_ThreadAbort;

			case WorkerResultStatus.CompletedWithErrors:
				return SR.MWS_Short_CompletedWithErrors;

			case WorkerResultStatus.CompletedWithWarnings:
				return SR.MWS_Short_CompletedWithWarnings;

			default:
				return null;
		}
	}
}
