using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using RalviRio.Common.WorkerFramework;

/// <summary>
/// Base class for operations that run on a separate thread and report progress, status and results.
/// </summary>
internal abstract class ManagedWorker : IDisposable, IBackgroundTask {

	/// <summary>
	/// The worker running on the current thread.
	/// </summary>
	[ThreadStatic]
	public static ManagedWorker Current;

	private DateTime? startTime;
	private DateTime? completeTime;
	/// <summary>
	/// Read and written from different threads without a lock; volatile makes each read see the
	/// latest write.
	/// </summary>
	private volatile bool cancellationPending;
	private volatile bool isBusy;
	private Thread thread;
	private ISynchronizeInvoke eventTarget;
	private SynchronizationContext eventSynchronizationContext;
	private DebugOutputBase debugLogOutput;
	private MessageList _useUserMessageList;
	private int percentProgress;
	private string statusText;
	private WorkerOutcome result;
	private string threadName = "";

	/// <summary>
	/// Private backing events behind custom accessors; the On* methods check and raise these fields
	/// directly.
	/// </summary>
	private event EventHandler<WorkerResultEventArgs> completing;
	private event EventHandler<WorkerResultEventArgs> completed;
	private event ProgressChangedEventHandler progressChanged;

	/// <summary>
	/// The delegate used to invoke event handlers on the event target.
	/// </summary>
	protected delegate void WorkerAction();

	protected ManagedWorker() {
	}

	/// <summary>
	/// Performs the actual work on the worker thread.
	/// </summary>
	protected abstract void DoWork();

	/// <summary>
	/// Indicates if cancellation has been requested.
	/// </summary>
	public bool CancellationPending {
		get {
			return cancellationPending;
		}
	}

	/// <summary>
	/// Indicates if the worker is running.
	/// </summary>
	public bool IsBusy {
		get {
			return isBusy;
		}
	}

	/// <summary>
	/// Indicates if the current message list contains errors.
	/// </summary>
	public virtual bool HasErrors {
		get {
			return MessageList.Current != null && MessageList.Current.HasErrors;
		}
	}

	/// <summary>
	/// Indicates if the current message list contains warnings.
	/// </summary>
	public virtual bool HasWarnings {
		get {
			return MessageList.Current != null && MessageList.Current.HasWarnings;
		}
	}

	/// <summary>
	/// The debug log output used by the worker thread.
	/// </summary>
	public DebugOutputBase DebugLogOutput {
		get {
			return debugLogOutput;
		}
		set {
			debugLogOutput = value;
		}
	}

	/// <summary>
	/// A message list to use while the worker runs instead of a new one.
	/// </summary>
	public MessageList UseUserMessageList {
		get {
			return _useUserMessageList;
		}
		set {
			_useUserMessageList = value;
		}
	}

	/// <summary>
	/// Occurs when the worker has finished, before the complete time is set.
	/// </summary>
	public event EventHandler<WorkerResultEventArgs> Completing {
		add {
			completing += value;
		}
		remove {
			completing -= value;
		}
	}

	/// <summary>
	/// Occurs when the worker has finished.
	/// </summary>
	public event EventHandler<WorkerResultEventArgs> Completed {
		add {
			completed += value;
		}
		remove {
			completed -= value;
		}
	}

	/// <summary>
	/// Occurs when the progress has changed.
	/// </summary>
	public event ProgressChangedEventHandler ProgressChanged {
		add {
			progressChanged += value;
		}
		remove {
			progressChanged -= value;
		}
	}

	/// <summary>
	/// Occurs when the status text has changed.
	/// </summary>
	public event EventHandler<StatusTextEventArgs> StatusTextChanged;

	/// <summary>
	/// Occurs when the worker sends a notification.
	/// </summary>
	public event EventHandler<NotificationEventArgs> Notification;

	/// <summary>
	/// The object used to marshal events if no synchronization context is set.
	/// </summary>
	public ISynchronizeInvoke EventTarget {
		get {
			return eventTarget;
		}
		set {
			eventTarget = value;
		}
	}

	/// <summary>
	/// The synchronization context events are posted to.
	/// </summary>
	public SynchronizationContext EventSynchronizationContext {
		get {
			return eventSynchronizationContext;
		}
		set {
			eventSynchronizationContext = value;
		}
	}

	/// <summary>
	/// Requests cancellation of the running operation.
	/// </summary>
	public virtual void CancelAsync() {
		cancellationPending = true;
	}

	/// <summary>
	/// Starts the worker thread unless the worker is already running.
	/// </summary>
	public void Start() {
		if (isBusy) {
			return;
		}

		// IsBusy is set before the thread starts, so a second Start call that sees it returns
		// without starting another thread.
		startTime = DateTime.UtcNow;
		// Clears a cancel request left over from an earlier run.
		cancellationPending = false;
		thread = ThreadUtilities.CreateSafeThread(new System.Threading.ThreadStart(ThreadStart));
		thread.Name = threadName;
		// Runs before Thread.Start, while thread settings such as apartment state can still be
		// changed.
		BeforeStartThread(thread);
		isBusy = true;
		thread.Start();
	}

	/// <summary>
	/// Allows derived classes to configure the thread before it is started.
	/// </summary>
	protected virtual void BeforeStartThread(Thread thread) {
	}

	/// <summary>
	/// Starts the worker and waits until it has finished.
	/// </summary>
	public WorkerOutcome StartAndWait() {
		Start();
		// If the worker was already busy, Start did nothing and this waits for the run already in
		// progress and returns its result.
		thread.Join();

		return result;
	}

	/// <summary>
	/// Requests cancellation and waits for the worker thread. Aborts the thread on timeout if requested.
	/// </summary>
	public bool Stop(int millisecondsTimeout, bool terminateOnTimeout) {
		if (!isBusy) {
			return true;
		}

		CancelAsync();

		// Returns false on timeout unless the thread is aborted below.
		bool joined = thread.Join(millisecondsTimeout);

		if (!joined && terminateOnTimeout) {
			Trace.WriteLine("ManagedWorker.Stop : Timed out -> Thread will be aborted");
			thread.Abort();
			// Cleared here because an aborted thread may never reach the end of ThreadStart.
			isBusy = false;
			return true;
		}

		return joined;
	}

	public void Dispose() {
		// Waits up to 2.5 seconds, then aborts.
		Stop(2500, true);
	}

	private void ThreadStart() {
		// Bound to this thread only and removed in the outer finally, even if an event handler
		// throws.
		DebugLog.SetCurrentThreadOutput(debugLogOutput);

		try {
			DebugLog.Info("Worker started.");
			// Each handler below keeps a result that DoWork set through the Result setter and
			// builds one only when none was set.
			result = null;

			try {
				ReportProgress(0);
				// Current is thread-static, so CurrentWorker finds this worker only on this
				// thread; the finally clears it even when DoWork throws.
				Current = this;

				try {
					MessageList.Current = _useUserMessageList ?? new MessageList();

					using (OperationContext.Attach(this)) {
						DoWork();
					}
				}
				finally {
					Current = null;
				}

				DebugLog.Info("Worker completed. No exception caught.");

				if (result == null) {
					// Must run before MessageList.Current is cleared below, since HasErrors and
					// HasWarnings read it.
					result = CreateCompletionResult();
				}
			}
			catch (ThreadAbortException) {
				DebugLog.Warn("Worker has been aborted (ThreadAbortException).");

				if (result == null) {
					result = new WorkerOutcome(WorkerResultStatus.ThreadAbort);
				}
			}
			catch (RalviRio.Common.Interfaces.ServerCancelledException) {
				DebugLog.Warn("Worker has been cancelled.");

				if (result == null) {
					result = new WorkerOutcome(WorkerResultStatus.Cancelled);
				}
			}
			catch (RalviRio.Common.Interfaces.ServerDisconnectedException) {
				DebugLog.Warn("Worker has been cancelled (connection disconnected).");

				if (result == null) {
					result = new WorkerOutcome(WorkerResultStatus.Disconnected);
				}
			}
			catch (RalviRio.Common.Interfaces.SilentServerCancelledException) {
				// A silent stop counts as normal completion, graded by the collected messages.
				DebugLog.Warn("Worker has successfully stopped.");

				if (result == null) {
					result = CreateCompletionResult();
				}
			}
			catch (Exception exception) {
				DebugLog.Exception("Worker has thrown an exception.", exception);

				if (result == null) {
					result = new WorkerOutcome(WorkerResultStatus.Failed);
					// The short formatted text goes into the primary messages; the full exception
					// text is kept for a details view.
					result.AddPrimaryError(ExceptionFormatter.Format(exception));
					result.ExceptionDetail = exception.ToString();
				}
			}

			result.SecondaryMessageList = MessageList.Current;
			MessageList.Current = null;

			// Completing handlers see CompleteTime before it is updated for this run; Completed
			// handlers see it updated.
			OnCompleting(new WorkerResultEventArgs(result));
			completeTime = DateTime.UtcNow;
			OnCompleted(new WorkerResultEventArgs(result));

			// With no event target or an Invoke target, handlers run while IsBusy is still true,
			// so Start called from a handler does nothing.
			isBusy = false;
		}
		finally {
			DebugLog.RemoveCurrentThreadOutput();
		}
	}

	private WorkerOutcome CreateCompletionResult() {
		if (HasErrors) {
			return new WorkerOutcome(WorkerResultStatus.CompletedWithErrors);
		}

		if (HasWarnings) {
			return new WorkerOutcome(WorkerResultStatus.CompletedWithWarnings);
		}

		return new WorkerOutcome(WorkerResultStatus.Succeeded);
	}

	/// <summary>
	/// Raises the Notification event.
	/// </summary>
	protected void Notify(NotificationType type, params object[] detail) {
		// Increment notifications skip the log; every other type logs its first detail, or null
		// when none was given.
		if (type != NotificationType.IncrementItemsArchived && type != NotificationType.IncrementItemsProcessed) {
			DebugLog.Info("Notify:$ '$'", type, detail.Length != 0 ? detail[0] : null);
		}

		OnNotification(new NotificationEventArgs(type, detail));
	}

	protected virtual void OnNotification(NotificationEventArgs e) {
		// A local copy keeps the delegate from becoming null if the last handler unsubscribes
		// after the check.
		EventHandler<NotificationEventArgs> handler = Notification;

		if (handler == null) {
			return;
		}

		// With neither target set, handlers run on the worker thread.
		if (eventSynchronizationContext == null && eventTarget == null) {
			handler(this, e);
			return;
		}

		EventTargetInvoke(() => handler(this, e));
	}

	/// <summary>
	/// Signals that the given percentage of the operation has been completed.
	/// </summary>
	public void ReportProgress(int percentProgress) {
		ReportProgress(percentProgress, (object) null);
	}

	/// <summary>
	/// Signals that the given amount of the operation has been completed.
	/// </summary>
	public void ReportProgress(int completed, int total) {
		ReportProgress(completed, total, (object) null);
	}

	/// <summary>
	/// Signals that the given amount of the operation has been completed.
	/// </summary>
	public void ReportProgress(int completed, int total, object userState) {
		int percent;

		if (total != 0) {
			// Example: 3 of 8 gives 300 / 8 = 37; results are clamped to 0..100 and a total of 0
			// gives 0. The product is int, so completed must stay below about 21.4 million.
			percent = Math.Min(Math.Max(completed * 100 / total, 0), 100);
		}
		else {
			percent = 0;
		}

		ReportProgress(percent, userState);
	}

	/// <summary>
	/// Signals that the given percentage of the operation has been completed. Ignored while cancellation is pending.
	/// </summary>
	public void ReportProgress(int percentProgress, object userState) {
		// After CancelAsync, no progress or status events are raised and the last values are kept.
		if (cancellationPending) {
			return;
		}

		this.percentProgress = percentProgress;
		OnProgressChanged(new ProgressChangedEventArgs(percentProgress, userState));
	}

	/// <summary>
	/// Updates the status text. Ignored while cancellation is pending.
	/// </summary>
	public void ReportStatus(string statusText) {
		if (cancellationPending) {
			return;
		}

		this.statusText = statusText;
		OnStatusTextChanged(new StatusTextEventArgs(statusText));
	}

	/// <summary>
	/// The UTC time the worker was started.
	/// </summary>
	public DateTime? StartTime {
		get {
			return startTime;
		}
	}

	/// <summary>
	/// The UTC time the worker has completed.
	/// </summary>
	public DateTime? CompleteTime {
		get {
			return completeTime;
		}
	}

	/// <summary>
	/// The last reported progress in percent.
	/// </summary>
	public int PercentProgress {
		get {
			return percentProgress;
		}
	}

	/// <summary>
	/// The last reported status text.
	/// </summary>
	public string StatusText {
		get {
			return statusText;
		}
	}

	/// <summary>
	/// The result of the worker.
	/// </summary>
	public WorkerOutcome Result {
		get {
			return result;
		}
		protected set {
			result = value;
		}
	}

	/// <summary>
	/// Throws a ServerCancelledException if cancellation has been requested.
	/// </summary>
	public void SafeToCancel() {
		if (cancellationPending) {
			// Caught in ThreadStart, where it yields the Cancelled status.
			throw new RalviRio.Common.Interfaces.ServerCancelledException();
		}
	}

	protected void SafeToIdle() {
	}

	protected virtual void OnCompleting(WorkerResultEventArgs e) {
		EventHandler<WorkerResultEventArgs> handler = completing;

		if (handler == null) {
			return;
		}

		if (eventSynchronizationContext == null && eventTarget == null) {
			handler(this, e);
			return;
		}

		EventTargetInvoke(() => handler(this, e));
	}

	protected virtual void OnCompleted(WorkerResultEventArgs e) {
		EventHandler<WorkerResultEventArgs> handler = completed;

		if (handler == null) {
			return;
		}

		if (eventSynchronizationContext == null && eventTarget == null) {
			handler(this, e);
			return;
		}

		EventTargetInvoke(() => handler(this, e));
	}

	protected virtual void OnProgressChanged(ProgressChangedEventArgs e) {
		ProgressChangedEventHandler handler = progressChanged;

		if (handler == null) {
			return;
		}

		if (eventSynchronizationContext == null && eventTarget == null) {
			handler(this, e);
			return;
		}

		EventTargetInvoke(() => handler(this, e));
	}

	protected virtual void OnStatusTextChanged(StatusTextEventArgs e) {
		EventHandler<StatusTextEventArgs> handler = StatusTextChanged;

		if (handler == null) {
			return;
		}

		if (eventSynchronizationContext == null && eventTarget == null) {
			handler(this, e);
			return;
		}

		EventTargetInvoke(() => handler(this, e));
	}

	/// <summary>
	/// Invokes the method via the synchronization context or the event target, or directly if neither is required.
	/// </summary>
	protected void EventTargetInvoke(WorkerAction method) {
		if (eventSynchronizationContext != null) {
			// Post is asynchronous: the worker continues and handlers run later. The context wins
			// over EventTarget.
			eventSynchronizationContext.Post(state => method(), null);
			return;
		}

		if (eventTarget != null && eventTarget.InvokeRequired) {
			// Invoke blocks the worker until the target's thread has run the handler.
			eventTarget.Invoke(method, null);
			return;
		}

		method();
	}

	/// <summary>
	/// The name of the worker thread.
	/// </summary>
	protected string ThreadName {
		get {
			return threadName;
		}
		set {
			// Once a thread exists, a new name is kept only while none has been set.
			if (thread == null || threadName == "") {
				threadName = value;
			}

			if (thread != null && thread.Name == "") {
				thread.Name = threadName;
			}
		}
	}
}
