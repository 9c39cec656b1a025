/*
 * Builds the Task for an async method that returns Task, backed by a TaskCompletionSource. Start
 * runs the state machine's first step on the caller's thread, SetResult completes the task with
 * null, and an OperationCanceledException cancels the task instead of faulting it. Instances must
 * come from Create, since a default instance has no completion source.
 */
using System;
using System.Diagnostics;
using System.Security.Permissions;
using System.Threading.Tasks;

namespace System.Runtime.CompilerServices
{
	[HostProtection(SecurityAction.LinkDemand, Synchronization = true, ExternalThreading = true)]
	[DebuggerStepThrough]
	struct AsyncTaskMethodBuilder
	{
		TaskCompletionSource<object> _taskCompletionSource;

		public Task Task => _taskCompletionSource.Task;

		public static AsyncTaskMethodBuilder Create()
		{
			return new AsyncTaskMethodBuilder { _taskCompletionSource = new TaskCompletionSource<object>() };
		}

		public void SetStateMachine(IAsyncStateMachine stateMachine)
		{
			// empty
		}

		public void SetResult()
		{
			_taskCompletionSource.SetResult(null);
		}

		public void SetException(Exception exception)
		{
			if (exception is OperationCanceledException)
			{
				_taskCompletionSource.SetCanceled();
			}
			else
			{
				_taskCompletionSource.SetException(exception);
			}
		}

		[DebuggerStepThrough]
		public void Start<TStateMachine>(ref TStateMachine stateMachine)
			where TStateMachine : IAsyncStateMachine
		{
			stateMachine.MoveNext();
		}
	}
}
