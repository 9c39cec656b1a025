using System;

/// <summary>
/// Provides data for the Completing and Completed events.
/// </summary>
internal sealed class WorkerResultEventArgs : EventArgs {

	/// <summary>
	/// Same instance the worker keeps as Result, so handler changes show there.
	/// </summary>
	private WorkerOutcome result;

    public WorkerResultEventArgs(WorkerOutcome result) {

        this.result = result;
    }

	/// <summary>
	/// Indicates the result of the worker with its results, error and/or warning messages.
	/// </summary>
	public WorkerOutcome Result {
		get {
			return result;
		}
	}

}
