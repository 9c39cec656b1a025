/// <summary>
/// A task that runs in the background and stops at the points where it says stopping is safe.
/// </summary>
internal interface IBackgroundTask {

	/// <summary>
	/// Throws when the task has been asked to stop; otherwise returns at once.
	/// </summary>
	void SafeToCancel();

}
