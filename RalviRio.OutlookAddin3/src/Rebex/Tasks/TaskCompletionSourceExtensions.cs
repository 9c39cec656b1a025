using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Rebex.Utils;
using Rebex.Utils.Pool;

namespace Rebex.Tasks
{
	/// <summary>
	/// Extensions for <see cref="TaskCompletionSource{TResult}"/>.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	internal static class TaskCompletionSourceExtensions
	{
		/// <summary>
		/// Maps a task Id to the number of threads currently completing it. Only the first caller,
		/// the one that sees count 1, may queue the completion; any later ones only wait.
		/// </summary>
		private static readonly ConcurrentDictionary<int, int> _activeTasksIds = new ConcurrentDictionary<int, int>();
		private static readonly Func<int, int> AddTaskRefHelper = _ => 1;
		/// <summary>
		/// Only increments the count. The entry is removed only by the first caller, so a later
		/// caller that starts after that removal is counted as first again.
		/// </summary>
		private static readonly Func<int, int, int> UpdateTaskRefHelper = (_, currentTcsRef) => ++currentTcsRef;
		
		/// <summary>
		/// Trys to set the attached task to the result value.
		///
		/// This is useful when setting the result of "Take" tasks (currently of RedBlackTreeNursery).
		/// Task is synchronously executed with a specially crafted dedicated thread.
		/// This is a HACK for avoiding Task inlining problem (methods calling TrySetResult used to be inlined, which lead to many bugs).
		/// In some cases this might not work as expected. Task will directly wait for TrySetResult to finish. Then Task that's awaiting it might start executing.
		/// It means that TrySetResult could be executed for quite a long time (if awaiting Task has some heavy load).
		/// </summary>
		/// <param name="taskCompletionSource">TaskCompletionSource.</param>
		/// <param name="result">Try setting the final state of a task to "Completed" with a successful value.</param>
		/// <returns></returns>
		public static bool TrySetResultNoTaskInlining<T>(this TaskCompletionSource<T> taskCompletionSource, T result)
		{
			if (taskCompletionSource == null)
				throw new ArgumentNullException(nameof(taskCompletionSource));

			return runAndWait(TcsWaitCallbackData.CreateTrySetResultData(taskCompletionSource, result), false);
		}

		/// <summary>
		/// Sets the value in the attached task to the result value.
		///
		/// This is useful when setting the result of "Take" tasks (currently of RedBlackTreeNursery).
		/// Task is synchronously executed with a specially crafted dedicated thread.
		/// This is a HACK for avoiding Task inlining problem (methods calling TrySetResult used to be inlined, which lead to many bugs).
		/// In some cases this might not work as expected. Task will directly wait for TrySetResult to finish. Then Task that's awaiting it might start executing.
		/// It means that TrySetResult could be executed for quite a long time (if awaiting Task has some heavy load).
		/// This method will throw InvalidOperationException.
		/// </summary>
		/// <exception cref="InvalidOperationException"></exception>
		/// <param name="taskCompletionSource"></param>
		/// <param name="result"></param>
		public static void SetResultNoTaskInlining<T>(this TaskCompletionSource<T> taskCompletionSource, T result)
		{
			if (taskCompletionSource == null)
				throw new ArgumentNullException(nameof(taskCompletionSource));

			runAndWait(TcsWaitCallbackData.CreateSetResultData(taskCompletionSource, result), true);
		}

		/// <summary>
		/// Trys to set the exception that occurred in the attached task.
		///
		/// This is useful when setting the result of "Take" tasks (currently of RedBlackTreeNursery).
		/// Task is synchronously executed with a specially crafted dedicated thread.
		/// This is a HACK for avoiding Task inlining problem (methods calling TrySetResult used to be inlined, which lead to many bugs).
		/// In some cases this might not work as expected. Task will directly wait for TrySetResult to finish. Then Task that's awaiting it might start executing.
		/// It means that TrySetResult could be executed for quite a long time (if awaiting Task has some heavy load).
		/// </summary>
		/// <param name="taskCompletionSource"></param>
		/// <param name="exception">The exception that occurred in the attached task.</param>
		/// <returns></returns>
		public static bool TrySetExceptionNoTaskInlining<T>(this TaskCompletionSource<T> taskCompletionSource, Exception exception)
		{
			if (taskCompletionSource == null)
				throw new ArgumentNullException(nameof(taskCompletionSource));

			return runAndWait(TcsWaitCallbackData.CreateTrySetExceptionData(taskCompletionSource, exception), false);
		}

		/// <summary>
		/// Sets the exception that occurred in the attached task.
		/// 
		/// This is useful when setting the result of "Take" tasks (currently of RedBlackTreeNursery).
		/// Task is synchronously executed with a specially crafted dedicated thread.
		/// This is a HACK for avoiding Task inlining problem (methods calling TrySetResult used to be inlined, which lead to many bugs).
		/// In some cases this might not work as expected. Task will directly wait for TrySetResult to finish. Then Task that's awaiting it might start executing.
		/// It means that TrySetResult could be executed for quite a long time (if awaiting Task has some heavy load).
		/// This method will throw InvalidOperationException.
		/// </summary>
		/// <exception cref="InvalidOperationException"></exception>
		/// <param name="taskCompletionSource"></param>
		/// <param name="exception">The exception that occurred in the attached task.</param>
		public static void SetExceptionNoTaskInlining<T>(this TaskCompletionSource<T> taskCompletionSource, Exception exception)
		{
			if (taskCompletionSource == null)
				throw new ArgumentNullException(nameof(taskCompletionSource));

			runAndWait(TcsWaitCallbackData.CreateSetExceptionData(taskCompletionSource, exception), true);
		}

		/// <summary>
		/// Trys to set the exceptions that occurred in the attached task.
		/// 
		/// This is useful when setting the result of "Take" tasks (currently of RedBlackTreeNursery).
		/// Task is synchronously executed with a specially crafted dedicated thread.
		/// This is a HACK for avoiding Task inlining problem (methods calling TrySetResult used to be inlined, which lead to many bugs).
		/// In some cases this might not work as expected. Task will directly wait for TrySetResult to finish. Then Task that's awaiting it might start executing.
		/// It means that TrySetResult could be executed for quite a long time (if awaiting Task has some heavy load).
		/// </summary>
		/// <param name="taskCompletionSource"></param>
		/// <param name="exceptions">The exceptions that occurred in the attached task.</param>
		/// <returns></returns>
		public static bool TrySetExceptionNoTaskInlining<T>(this TaskCompletionSource<T> taskCompletionSource, IEnumerable<Exception> exceptions)
		{
			if (taskCompletionSource == null)
				throw new ArgumentNullException(nameof(taskCompletionSource));

			return runAndWait(TcsWaitCallbackData.CreateTrySetExceptionData(taskCompletionSource, exceptions), false);
		}

		/// <summary>
		/// Sets the exceptions that occurred in the attached task.
		/// 
		/// This is useful when setting the result of "Take" tasks (currently of RedBlackTreeNursery).
		/// Task is synchronously executed with a specially crafted dedicated thread.
		/// This is a HACK for avoiding Task inlining problem (methods calling TrySetResult used to be inlined, which lead to many bugs).
		/// In some cases this might not work as expected. Task will directly wait for TrySetResult to finish. Then Task that's awaiting it might start executing.
		/// It means that TrySetResult could be executed for quite a long time (if awaiting Task has some heavy load).
		/// This method will throw InvalidOperationException.
		/// </summary>
		/// <exception cref="InvalidOperationException"></exception>
		/// <param name="taskCompletionSource"></param>
		/// <param name="exceptions">The exceptions that occurred in the attached task.</param>
		public static void SetExceptionNoTaskInlining<T>(this TaskCompletionSource<T> taskCompletionSource, IEnumerable<Exception> exceptions)
		{
			if (taskCompletionSource == null)
				throw new ArgumentNullException(nameof(taskCompletionSource));

			runAndWait(TcsWaitCallbackData.CreateSetExceptionData(taskCompletionSource, exceptions), true);
		}

		/// <summary>
		/// Try canceling the attached task.
		/// 
		/// This is useful when setting the result of "Take" tasks (currently of RedBlackTreeNursery).
		/// Task is synchronously executed with a specially crafted dedicated thread.
		/// This is a HACK for avoiding Task inlining problem (methods calling TrySetResult used to be inlined, which lead to many bugs).
		/// In some cases this might not work as expected. Task will directly wait for TrySetResult to finish. Then Task that's awaiting it might start executing.
		/// It means that TrySetResult could be executed for quite a long time (if awaiting Task has some heavy load).
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="taskCompletionSource"></param>
		/// <returns></returns>
		public static bool TrySetCanceledNoTaskInlining<T>(this TaskCompletionSource<T> taskCompletionSource)
		{
			if (taskCompletionSource == null)
				throw new ArgumentNullException(nameof(taskCompletionSource));

			return runAndWait(TcsWaitCallbackData.CreateTrySetCanceledData(taskCompletionSource), false);
		}

		/// <summary>
		/// Cancels the attached task.
		/// 
		/// This is useful when setting the result of "Take" tasks (currently of RedBlackTreeNursery).
		/// Task is synchronously executed with a specially crafted dedicated thread.
		/// This is a HACK for avoiding Task inlining problem (methods calling TrySetResult used to be inlined, which lead to many bugs).
		/// In some cases this might not work as expected. Task will directly wait for TrySetResult to finish. Then Task that's awaiting it might start executing.
		/// It means that TrySetResult could be executed for quite a long time (if awaiting Task has some heavy load).
		/// This method will throw InvalidOperationException.
		/// </summary>
		/// <exception cref="InvalidOperationException"></exception>
		/// <typeparam name="T"></typeparam>
		/// <param name="taskCompletionSource"></param>
		public static void SetCanceledNoTaskInlining<T>(this TaskCompletionSource<T> taskCompletionSource)
		{
			if (taskCompletionSource == null)
				throw new ArgumentNullException(nameof(taskCompletionSource));

			runAndWait(TcsWaitCallbackData.CreateSetCanceledData(taskCompletionSource), true);
		}

		/// <summary>
		/// Completes the task completion source with the outcome of an already completed task.
		/// </summary>
		public static void TryCompleteFromTask<TR, TRR>(this TaskCompletionSource<TR> tcs, Task<TRR> sourceTask) where TRR : TR
		{
			if (tcs == null)
				throw new ArgumentNullException(nameof(tcs));
			if (sourceTask == null)
				throw new ArgumentNullException(nameof(sourceTask));
			if (!sourceTask.IsCompleted)
				throw new ArgumentException(nameof(sourceTask));

			if (tcs.tryCompleteExceptionalFromTask(sourceTask))
				return;

			tcs.TrySetResult(sourceTask.Result);
		}

		/// <summary>
		/// Completes the task completion source with the outcome of an already completed task.
		/// </summary>
		public static void TryCompleteFromTask<TR>(this TaskCompletionSource<TR> tcs, Task sourceTask)
		{
			if (tcs == null)
				throw new ArgumentNullException(nameof(tcs));
			if (sourceTask == null)
				throw new ArgumentNullException(nameof(sourceTask));
			if (!sourceTask.IsCompleted)
				throw new ArgumentException(nameof(sourceTask));

			if (tcs.tryCompleteExceptionalFromTask(sourceTask))
				return;

			tcs.TrySetResult(default(TR));
		}

		private static bool tryCompleteExceptionalFromTask<TR>(this TaskCompletionSource<TR> tcs, Task sourceTask)
		{
			if (sourceTask.IsFaulted)
			{
				tcs.TrySetException(sourceTask.Exception.InnerExceptions);
				return true;
			}

			if (sourceTask.IsCanceled)
			{
				tcs.TrySetCanceled();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Executes the callback and waits for the attached task to finish it's execution.
		/// 
		/// This is useful when setting the result of "Take" tasks (currently of RedBlackTreeNursery).
		/// Task is synchronously executed with a specially crafted dedicated thread.
		/// This is a HACK for avoiding Task inlining problem (methods calling TrySetResult used to be inlined, which lead to many bugs).
		/// In some cases this might not work as expected. Task will directly wait for TrySetResult to finish. Then Task that's awaiting it might start executing.
		/// It means that TrySetResult could be executed for quite a long time (if awaiting Task has some heavy load).
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="waitCallbackData">Callback to execute.</param>
		/// <param name="isExceptionalSetFunc">Indicator if try of exceptional task completion is executed.</param>
		/// <returns>returns false if the task is already completed, otherwise true.</returns>
		private static bool runAndWait<T>(TcsWaitCallbackData<T> waitCallbackData, bool isExceptionalSetFunc)
		{
			var tcs = waitCallbackData.Tcs;
			var taskId = tcs.Task.Id;

			// _activeTasksIds.AddOrUpdate returns 1 if the task is new, adds it to the dictionary if not yet there
			var isMyTask = _activeTasksIds.AddOrUpdate(taskId, AddTaskRefHelper, UpdateTaskRefHelper) == 1;
			// A task that is already complete is never queued, so the Try variants return false
			// and the Set variants throw, just as TaskCompletionSource would.
			var isTcsResultSetable = isMyTask && !tcs.Task.IsCompleted;
			try
			{
				if (isTcsResultSetable)
					ThreadPoolExt.QueueWorkItem(tcsWaitCallback /* see bellow */, waitCallbackData);

				// Blocks until some thread completes the task. If no work item was queued and the
				// task is still pending, this waits until another caller completes it. A faulted
				// or canceled task throws here, and that throw is caught below.
				tcs.Task.Wait();
			}
			catch (Exception ex)
			{
				traceError(ex);
			}
			finally
			{
				// Queued data is returned to the pool by the callback after it has run, because
				// the task may be completed by another thread before the callback reads it.
				if (!isTcsResultSetable)
					waitCallbackData.Release();

				// Only the caller that added the entry removes it, so the Id can be used again
				// once this completion is over.
				if (isMyTask)
					_activeTasksIds.TryRemove(taskId, out _);
			}

			// The Set variants report an already completed task by throwing, with the same message
			// TaskCompletionSource uses.
			if (!isTcsResultSetable)
			{
				if (isExceptionalSetFunc)
					throw new InvalidOperationException("An attempt was made to transition a task to a final state when it had already completed.");
				return false;
			}
			// Returns true whenever this caller queued the work, even if the queued Try call found
			// the task already completed by then.
			return true;
		}

		private static void traceError(Exception ex)
		{
		}

		/// <summary>
		/// Waiting on a task closure call is blocking. It can cause to dead lock when the thread is enqueued to thread pool with limited thread count. 
		/// Second set of 'completion' task then will never complete.
		/// The TrySetResult might then never be called.
		/// </summary>
		private static readonly WaitCallback tcsWaitCallback = tcsAction =>
		{
			var data = (TcsWaitCallbackData)tcsAction;
			try
			{
				data.Execute();
			}
			finally
			{
				data.Release();
			}
		};

		/// <summary>
		/// Provides extra callback functionality for async Task callback workarounds.
		/// </summary>
		private abstract class TcsWaitCallbackData
		{
			/// <summary>
			/// Invalid is the value after Reset, so a pooled item that runs without being set up
			/// fails in Execute instead of completing the task.
			/// </summary>
			public enum TcsOperationType
			{
				Invalid,
				TrySetResult,
				SetResult,
				TrySetException,
				SetException,
				TrySetExceptions,
				SetExceptions,
				TrySetCanceled,
				SetCanceled,
			}

			public abstract bool Execute();
			public abstract void Reset();
			public abstract void Release();

			/// <summary>
			/// Each factory rents a pooled item and fills only the fields its operation reads.
			/// Reset has already cleared the rest.
			/// </summary>
			public static TcsWaitCallbackData<T> CreateTrySetResultData<T>(TaskCompletionSource<T> tcs, T result)
			{
				var data = rentWaitCallback(tcs);

				data.Result = result;
				data.OperationType = TcsOperationType.TrySetResult;

				return data;
			}

			public static TcsWaitCallbackData<T> CreateSetResultData<T>(TaskCompletionSource<T> tcs, T result)
			{
				var data = rentWaitCallback(tcs);

				data.Result = result;
				data.OperationType = TcsOperationType.SetResult;

				return data;
			}

			public static TcsWaitCallbackData<T> CreateTrySetExceptionData<T>(TaskCompletionSource<T> tcs, Exception exception)
			{
				var data = rentWaitCallback(tcs);

				data.Exception = exception;
				data.OperationType = TcsOperationType.TrySetException;

				return data;
			}

			public static TcsWaitCallbackData<T> CreateSetExceptionData<T>(TaskCompletionSource<T> tcs, Exception exception)
			{
				var data = rentWaitCallback(tcs);

				data.Exception = exception;
				data.OperationType = TcsOperationType.SetException;

				return data;
			}

			public static TcsWaitCallbackData<T> CreateTrySetExceptionData<T>(TaskCompletionSource<T> tcs, IEnumerable<Exception> exceptions)
			{
				var data = rentWaitCallback(tcs);

				data.Exceptions = exceptions;
				data.OperationType = TcsOperationType.TrySetExceptions;

				return data;
			}

			public static TcsWaitCallbackData<T> CreateSetExceptionData<T>(TaskCompletionSource<T> tcs, IEnumerable<Exception> exceptions)
			{
				var data = rentWaitCallback(tcs);

				data.Exceptions = exceptions;
				data.OperationType = TcsOperationType.SetExceptions;

				return data;
			}

			public static TcsWaitCallbackData<T> CreateTrySetCanceledData<T>(TaskCompletionSource<T> tcs)
			{
				var data = rentWaitCallback(tcs);

				data.OperationType = TcsOperationType.TrySetCanceled;

				return data;
			}

			public static TcsWaitCallbackData<T> CreateSetCanceledData<T>(TaskCompletionSource<T> tcs)
			{
				var data = rentWaitCallback(tcs);

				data.OperationType = TcsOperationType.SetCanceled;

				return data;
			}

			private static TcsWaitCallbackData<T> rentWaitCallback<T>(TaskCompletionSource<T> tcs)
			{
				var data = TcsWaitCallbackData<T>.ObjectPool.Rent();
				data.Tcs = tcs;
				return data;
			}
		}

		private class TcsWaitCallbackData<T> : TcsWaitCallbackData
		{
			/// <summary>
			/// The pool is static per T. Reset runs on each item as it goes back to the pool, so a
			/// recycled item does not keep the previous task, result or exceptions alive.
			/// </summary>
			private static DefaultPool<TcsWaitCallbackData<T>> _objectPool = new DefaultPool<TcsWaitCallbackData<T>>(10,
				() => new TcsWaitCallbackData<T>(),
				data => data.Reset(),
				_ => { /* Do nothing. */ }
			);
			public static DefaultPool<TcsWaitCallbackData<T>> ObjectPool => _objectPool;

			public TcsOperationType OperationType { get; set; }
			public TaskCompletionSource<T> Tcs { get; set; }
			public T Result { get; set; }
			public Exception Exception { get; set; }
			public IEnumerable<Exception> Exceptions { get; set; }

			public override bool Execute()
			{
				// The Set variants return false after they succeed. runAndWait ignores this value,
				// so false does not mean failure here.
				switch (OperationType)
				{
					case TcsOperationType.TrySetResult:
						return Tcs.TrySetResult(Result);
					case TcsOperationType.SetResult:
						// SetResult throws InvalidOperationException if the task was already
						// completed. On the pool thread this exception does not reach the caller.
						Tcs.SetResult(Result);
						return false;
					case TcsOperationType.TrySetException:
						return Tcs.TrySetException(Exception);
					case TcsOperationType.SetException:
						Tcs.SetException(Exception);
						return false;
					case TcsOperationType.TrySetExceptions:
						return Tcs.TrySetException(Exceptions);
					case TcsOperationType.SetExceptions:
						Tcs.SetException(Exceptions);
						return false;
					case TcsOperationType.TrySetCanceled:
						return Tcs.TrySetCanceled();
					case TcsOperationType.SetCanceled:
						Tcs.SetCanceled();
						return false;
					default:
						// Reached only for Invalid, that is, a pooled item that was never set up.
						throw new InvalidOperationException("Invalid operation.");
				}
			}

			public override void Reset()
			{
				// Clean original values.
				OperationType = TcsOperationType.Invalid;
				Tcs = null;
				// The result is cleared as well, so a T that is a reference type does not stay
				// alive inside the pool.
				Result = default(T);
				Exception = null;
				Exceptions = null;
			}

			public override void Release()
			{
				_objectPool.Return(this);
			}
		}
	}
}
