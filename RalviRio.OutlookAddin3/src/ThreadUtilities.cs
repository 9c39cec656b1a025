/*
 * Helpers for running work off the calling thread. SynchronizeInvoke and ThreadPoolInvoke run a
 * delegate and block until it returns. CreateSafeThread builds an unstarted Thread that inherits
 * the creator's cultures and forwards uncaught exceptions, other than abort and interrupt, to the
 * static SafeThreadException event. ForEach runs an action per item on the thread pool with a
 * bounded number in flight and rethrows the first failure.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using RalviRio.Common.Interfaces;
using System.Globalization;
using System.Runtime;

internal static class ThreadUtilities {

	public static int UIThreadId = -1;

	private static readonly CultureInfo FallbackCulture = new CultureInfo("en-US");

	public delegate void ThreadMethod();

	public static void SynchronizeInvoke(System.ComponentModel.ISynchronizeInvoke target, ThreadMethod method) {
		// With a null target, or when already on the target's thread, the method runs inline on
		// the caller.
		if (target != null && target.InvokeRequired) {
			target.Invoke(method, null);
		} else {
			method();
		}
	}

	public static void ThreadPoolInvoke(ThreadMethod method) {
		// EndInvoke blocks until the pool thread finishes and rethrows any exception the method
		// threw.
		IAsyncResult result = method.BeginInvoke(null, null);
		method.EndInvoke(result);
	}

	public static Thread CreateSafeThread(ThreadStart start) {
		SafeThreadStarter safeThreadStart = new SafeThreadStarter();
		safeThreadStart.ActualThreadStart = start;
		return safeThreadStart.CreateThread();
	}

	public static Thread CreateSafeThread(ParameterizedThreadStart start) {
		SafeThreadStarter safeThreadStart = new SafeThreadStarter();
		safeThreadStart.ActualParameterizedThreadStart = start;
		return safeThreadStart.CreateThread();
	}

	private class SafeThreadStarter {
		public ThreadStart ActualThreadStart;
		public ParameterizedThreadStart ActualParameterizedThreadStart;

		internal Thread CreateThread() {
			// Cultures are copied from the thread that creates the Thread object, not the one that
			// later starts it; the caller must still call Start.
			return new Thread(new ParameterizedThreadStart(this.ThreadStart)) {
				CurrentCulture = Thread.CurrentThread.CurrentCulture,
				CurrentUICulture = Thread.CurrentThread.CurrentUICulture
			};
		}

		private void ThreadStart(object obj) {
			try {
				// CreateSafeThread sets only one delegate; the parameterless one wins if both were
				// assigned.
				if (this.ActualThreadStart != null) {
					this.ActualThreadStart();
				} else if (this.ActualParameterizedThreadStart != null) {
					this.ActualParameterizedThreadStart(obj);
				}
			} catch (ThreadAbortException) {
				// Thread.Abort is used for normal control use only, don't notify about
				// ThreadAbortException
			} catch (ThreadInterruptedException) {
				// Same as ThreadAbortException
			} catch (Exception ex) {
				OnSafeThreadException(new ThreadExceptionEventArgs(ex));
			}
		}
	}

	private static EventHandler<ThreadExceptionEventArgs> safeThreadExceptionHandler;
	public static event EventHandler<ThreadExceptionEventArgs> SafeThreadException {
		add {
			EventHandler<ThreadExceptionEventArgs> originalHandler;
			EventHandler<ThreadExceptionEventArgs> comparisonHandler = safeThreadExceptionHandler;
			do {
				originalHandler = comparisonHandler;
				EventHandler<ThreadExceptionEventArgs> newHandler = (EventHandler<ThreadExceptionEventArgs>)Delegate.Combine(originalHandler, value);
				// Lock-free subscribe: if another thread changed the handler field between the
				// read and the exchange, CompareExchange returns that newer value and the loop
				// recombines from it.
				comparisonHandler = Interlocked.CompareExchange(ref safeThreadExceptionHandler, newHandler, originalHandler);
			} while (comparisonHandler != originalHandler);
		}
		remove {
			EventHandler<ThreadExceptionEventArgs> originalHandler;
			EventHandler<ThreadExceptionEventArgs> comparisonHandler = safeThreadExceptionHandler;
			do {
				originalHandler = comparisonHandler;
				EventHandler<ThreadExceptionEventArgs> newHandler = (EventHandler<ThreadExceptionEventArgs>)Delegate.Remove(originalHandler, value);
				comparisonHandler = Interlocked.CompareExchange(ref safeThreadExceptionHandler, newHandler, originalHandler);
			} while (comparisonHandler != originalHandler);
		}
	}

	private static void OnSafeThreadException(ThreadExceptionEventArgs e) {
		// With no subscribers the exception is dropped; the sender is always null because the
		// event is static.
		safeThreadExceptionHandler?.Invoke(null, e);
	}

	public class ThreadExceptionEventArgs : EventArgs {
		private readonly Exception exception;

		public ThreadExceptionEventArgs(Exception exception) {
			this.exception = exception;
		}

		public Exception Exception {
			get { return this.exception; }
		}
	}

	/// <summary>
	/// Sets the thread cultures that are given, falling back to en-US if a culture cannot be created.
	/// </summary>
	/// <param name="culture"></param>
	/// <param name="uiCulture"></param>
	public static void SafeSetCulturesIfNotNull(string culture, string uiCulture) {
		if (culture != null) {
			try {
				Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
			} catch {
				Thread.CurrentThread.CurrentCulture = FallbackCulture;
			}
		}
		if (uiCulture != null) {
			try {
				Thread.CurrentThread.CurrentUICulture = new CultureInfo(uiCulture);
			} catch {
				Thread.CurrentThread.CurrentUICulture = FallbackCulture;
			}
		}
	}

	/// <summary>
	/// Executes <code>action</code> for each element of <code>enumerable</code> using
	/// a thread pool. The given <code>maxConcurrent</code> defines how many threads
	/// from the thread pool will be used concurrently.
	/// </summary>
	/// <param name="enumerable">The enumerable.</param>
	/// <param name="maxConcurrent">The maximum concurrent threads from the thread pool to use.</param>
	/// <param name="action">The action to execute for each enumerable element.</param>
	public static void ForEach<T>(IEnumerable<T> enumerable, int maxConcurrent, Action<T> action) {
		// WaitHandle.WaitAny and WaitAll accept at most 64 handles, so the cap keeps the throttle
		// and the final wait valid; maxConcurrent must be at least 1.
		maxConcurrent = Math.Min(maxConcurrent, 64);
		Exception firstException = null;
		ManualResetEvent evtCancellationRequested = new ManualResetEvent(false);

		// Pass thread culture setting, because it may be
		// necessary for localization of exception messages.
		Thread callingThread = Thread.CurrentThread;

		WaitCallback workItemCallback = delegate (object state) {
			KeyValuePair<ManualResetEvent, T> stateObject = (KeyValuePair<ManualResetEvent, T>)state;
			try {
				Thread.CurrentThread.CurrentCulture = callingThread.CurrentCulture;
				Thread.CurrentThread.CurrentUICulture = callingThread.CurrentUICulture;

				action(stateObject.Value);
			} catch (Exception ex) {
				ExceptionFormatter.PreserveStackTraceBeforeRethrow(ex);
				// Only the first exception from any worker is kept; later ones are lost.
				Interlocked.CompareExchange(ref firstException, ex, null);
				if (ex is ServerCancelledException) {
					// Only ServerCancelledException stops further items from being queued; items
					// already queued still run to completion.
					evtCancellationRequested.Set();
				}
			} finally {
				// Set in finally so the throttle loop and the final WaitAll wake even when the
				// action throws.
				stateObject.Key.Set();
			}
		};

		List<ManualResetEvent> resetEvents = new List<ManualResetEvent>();
		foreach (T item in enumerable) {
			// With maxConcurrent 2 and items A, B, C: A and B are queued, then before C the loop
			// waits until either finishes, closes its event and removes it.
			while (resetEvents.Count >= maxConcurrent) {
				WaitHandle[] handlesCanceled = resetEvents.ToArray();
				int index = WaitHandle.WaitAny(handlesCanceled);
				resetEvents[index].Close();
				resetEvents.RemoveAt(index);
			}

			// Checked after the throttle wait, so a cancellation raised by a worker that just
			// finished keeps the next item from being queued.
			if (evtCancellationRequested.WaitOne(0)) {
				break;
			}

			ManualResetEvent resetEvent = new ManualResetEvent(false);
			KeyValuePair<ManualResetEvent, T> stateObject = new KeyValuePair<ManualResetEvent, T>(resetEvent, item);
			ThreadPool.QueueUserWorkItem(workItemCallback, stateObject);
			resetEvents.Add(resetEvent);
		}

		if (resetEvents.Count > 0) {
			WaitHandle[] waitHandles = resetEvents.ToArray();
			WaitHandle.WaitAll(waitHandles);
			foreach (ManualResetEvent resetEvent in resetEvents) {
				resetEvent.Close();
			}
		}

		// Thrown only after every queued item has finished, so no worker is still running when the
		// caller sees the failure.
		if (firstException != null) {
			throw firstException;
		}
	}
}
