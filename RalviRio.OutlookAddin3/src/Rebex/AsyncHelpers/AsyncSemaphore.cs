/*
 * Counts free slots and hands them to asynchronous callers. WaitAsync takes a slot at once while
 * the count is above zero; otherwise it queues a completion source whose task finishes when
 * Release passes a slot to it. Release serves the oldest queued waiter first and raises the count
 * only when nobody waits. The waiter list doubles as the lock for both the count and the queue.
 * Dispose cancels every still-queued waiter, after which members throw ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Rebex.Tasks;

namespace Rebex.AsyncHelpers
{
	internal sealed class AsyncSemaphore : IDisposable
	{
		public AsyncSemaphore(int initialCount, int maxCount)
		{
			if (maxCount <= 0)
				throw new ArgumentOutOfRangeException(nameof(maxCount));
			// initialCount must lie in 0..maxCount; for example (0, 1) starts with no free slot
			// and allows at most one.
			if (initialCount > maxCount || initialCount < 0)
				throw new ArgumentOutOfRangeException(nameof(initialCount));

			_currentCount = initialCount;
			_maxCount = maxCount;
			_waitingTasksQueue = new List<PreventInliningTaskCompletionSource<object>>();
			_disposed = false;
		}

		public int CurrentCount
		{
			get
			{
				throwIfDisposed();
				return
					_currentCount;
			}
		}

		public int MaximumCount
		{
			get
			{
				throwIfDisposed();
				return _maxCount;
			}
		}

		public int WaitingCount
		{
			get
			{
				throwIfDisposed();
				lock (_waitingTasksQueue)
					return _waitingTasksQueue.Count;
			}
		}

		public void Dispose()
		{
			if (_disposed)
				return;

			lock (_waitingTasksQueue)
			{
				while (_waitingTasksQueue.Count > 0)
				{
					PreventInliningTaskCompletionSource<object> waitingTcs = _waitingTasksQueue[0];
					_waitingTasksQueue.RemoveAt(0);
					waitingTcs.TrySetCanceled();
				}
			}
			_disposed = true;
		}

		public Task WaitAsync()
		{
			return WaitAsync(CancellationToken.None);
		}

		public Task WaitAsync(CancellationToken cancellationToken)
		{
			throwIfDisposed();
			cancellationToken.ThrowIfCancellationRequested();
			lock (_waitingTasksQueue)
			{
				if (_currentCount > 0)
				{
					_currentCount--;
					return TaskTools.CompletedTask;
				}

				PreventInliningTaskCompletionSource<object> newWaitingTcs = new PreventInliningTaskCompletionSource<object>();
				// A cancelled wait removes itself from the queue, so Release never hands a slot to
				// an abandoned waiter. TrySetCanceled does nothing if the waiter was already
				// released. The waiter is queued before registering, because a token cancelled
				// meanwhile runs the callback at once.
				_waitingTasksQueue.Add(newWaitingTcs);
				CancellationTokenRegistration ctr = cancellationToken.Register(() =>
				{
					try
					{
						lock (_waitingTasksQueue)
							_waitingTasksQueue.Remove(newWaitingTcs);
					}
					finally
					{
						newWaitingTcs.TrySetCanceled();
					}
				});
				Task<object> resultTask = newWaitingTcs.Task;

				// Once the wait ends in any way, the token registration is disposed, which
				// detaches the cancellation callback.
				resultTask.SafeContinueWith(dt => ctr.Dispose());

				return resultTask;
			}
		}

		public void Release()
		{
			throwIfDisposed();
			lock (_waitingTasksQueue)
			{
				// While waiters are queued the count is zero, so this throws only when every slot
				// is already free.
				if (_currentCount == _maxCount)
					throw new SemaphoreFullException();

				if (_waitingTasksQueue.Count > 0)
				{
					PreventInliningTaskCompletionSource<object> waitingTcs = _waitingTasksQueue[0];
					_waitingTasksQueue.RemoveAt(0);
					// The slot moves straight to the earliest waiter and the count is left
					// unchanged.
					waitingTcs.TrySetResult(null);
				}
				else
				{
					_currentCount++;
				}
			}
		}

		public override string ToString()
		{
			throwIfDisposed();

			return string.Format("CurrentCount: {0}, MaximumCount: {1}, WaitingCount: {2}", CurrentCount, MaximumCount, WaitingCount);
		}

		private void throwIfDisposed()
		{
			if (_disposed)
				throw new ObjectDisposedException(nameof(AsyncSemaphore));
		}

		private readonly int _maxCount;
		private readonly List<PreventInliningTaskCompletionSource<object>> _waitingTasksQueue;
		private int _currentCount;
		private bool _disposed;
	}
}
