/// <summary>
/// Provides different utility methods for the ManagedWorker.
/// </summary>
internal static class CurrentWorker {

	/// <summary>
	/// Throws RalviRio.Common.Interfaces.ServerCancelledException if cancelling was requested. Should be called in the DoWork().
	/// IMPORTANT: This method has to be called in order to respond to cancellation requests because it's the only way
	/// to raise an according exception.
	/// </summary>
	public static void SafeToCancel() {
		// ManagedWorker.Current is thread-static, so these helpers reach a worker only on its own
		// thread while DoWork runs; anywhere else they do nothing.
		ManagedWorker worker = ManagedWorker.Current;

		if (worker != null) {
			// The exception thrown here ends DoWork and gives the Cancelled status.
			worker.SafeToCancel();
		}
	}

	/// <summary>
	/// Indicates if cancellation has been requested.
	/// </summary>
	public static bool CancellationPending {
		get {
			ManagedWorker worker = ManagedWorker.Current;

			// False on any thread other than a running worker's own.
			return (worker != null && worker.CancellationPending);
		}
	}

	/// <summary>
	/// Call from the implementing class to signal that a specified amount of the operation has been completed, without
	/// updating the StatusText.
	/// </summary>
	/// <param name="percentProgress">The percentage, from 0 to 100, of the operation that is complete.</param>
	public static void ReportProgress(int percentProgress) {
		ManagedWorker worker = ManagedWorker.Current;

		if (worker != null) {
			// Passed through unclamped; only the completed and total overloads clamp to 0..100.
			worker.ReportProgress(percentProgress);
		}
	}

	/// <summary>
	/// Call from the implementing class to signal that a specified amount of the operation has been completed, without
	/// updating the StatusText.
	/// </summary>
	/// <param name="completed">The amount of work completed so far.</param>
	/// <param name="total">The total amount of work to complete.</param>
	public static void ReportProgress(int completed, int total) {
		ManagedWorker worker = ManagedWorker.Current;

		if (worker != null) {
			worker.ReportProgress(completed, total);
		}
	}

	/// <summary>
	/// Call from the implementing class to signal that a specified amount of the operation has been completed, without
	/// updating the StatusText.
	/// </summary>
	/// <param name="completed">The amount of work completed so far.</param>
	/// <param name="total">The total amount of work to complete.</param> 
	/// <param name="userState">State object that is passed to the ProgressChangedEventArgs</param>
	public static void ReportProgress(int completed, int total, object userState) {
		ManagedWorker worker = ManagedWorker.Current;

		if (worker != null) {
			worker.ReportProgress(completed, total, userState);
		}
	}

	/// <summary>
	/// Call from the implementing class to signal that a specified amount of the operation has been completed, without
	/// updating the StatusText.
	/// </summary>
	/// <param name="percentProgress">The percentage, from 0 to 100, of the operation that is complete.</param>
	/// <param name="userState">State object that is passed to the ProgressChangedEventArgs</param>
	public static void ReportProgress(int percentProgress, object userState) {
		ManagedWorker worker = ManagedWorker.Current;

		if (worker != null) {
			worker.ReportProgress(percentProgress, userState);
		}
	}

	/// <summary>
	/// Call from the implementing class to signal that the operation's progress has changed, without updating the
	/// ProgressPercentage.
	/// </summary>
	/// <param name="statusText">A short description of the current state of the running operation.</param>
	public static void ReportStatus(string statusText) {
		ManagedWorker worker = ManagedWorker.Current;

		if (worker != null) {
			worker.ReportStatus(statusText);
		}
	}
}
