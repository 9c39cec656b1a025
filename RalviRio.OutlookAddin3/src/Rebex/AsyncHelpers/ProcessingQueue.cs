/*
 * Runs queued asynchronous jobs one at a time, in call order. Each Enqueue publishes its own
 * completion source as the new tail and waits for the job before it, whether that job failed or
 * not. It then runs its task and completes its source in finally, which lets the next job start.
 * Dispose cancels the shared token, and calls that arrive or finish waiting afterwards throw.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Rebex.Tasks;

namespace Rebex.AsyncHelpers
{
	internal class ProcessingQueue : IDisposable
	{
		public async Task Enqueue(Func<Task> getTask, Action<Task> continuation = null)
		{
			var tcs = await AwaitPrevious().ConfigureAwait(continueOnCapturedContext: false);
			try
			{
				var task = getTask();
				await task.ConfigureAwait(continueOnCapturedContext: false);
				continuation?.Invoke(task);
			}
			finally
			{
				if(!tcs.Task.IsCompleted)
					tcs.SetResult(null);
			}
		}

		public async Task<T> Enqueue<T>(Func<Task<T>> getTask, Action<Task<T>> continuation = null)
		{
			var tcs = await AwaitPrevious();
			try
			{
				var task = getTask();
				await task.ConfigureAwait(continueOnCapturedContext: false);
				continuation?.Invoke(task);
				return task.Result;
			}
			finally
			{
				if (!tcs.Task.IsCompleted)
					tcs.SetResult(null);
			}
		}

		private async Task<TaskCompletionSource<object>> AwaitPrevious()
		{
			var token = _cts.Token;
			token.ThrowIfCancellationRequested();

			var tcs = new TaskCompletionSource<object>();
			// Each caller receives the previous tail and installs its own in one atomic step, so
			// concurrent calls are ordered by who swaps first.
			var prev = Interlocked.Exchange(ref _last, tcs.Task);
			try { await prev.ConfigureAwait(continueOnCapturedContext: false); }
			catch
			{
				//ignorded, only wait for processing ended
			}
			CheckCanceled(tcs);
			return tcs;
		}

		private void CheckCanceled(TaskCompletionSource<object> tcs)
		{
			if (_cts.IsCancellationRequested)
			{
				tcs.SetCanceled();
				_cts.Token.ThrowIfCancellationRequested();
			}
		}

		public void Dispose()
		{
			_cts.Cancel();
		}

		private Task _last = TaskTools.CompletedTask;
		private readonly CancellationTokenSource _cts = new CancellationTokenSource();
	}
}
