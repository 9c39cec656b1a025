/*
 * Supports async void methods. Create captures the current SynchronizationContext, and a failure
 * is rethrown by posting to that context, or thrown on the current thread when none was captured.
 * Completion is not reported anywhere, and Start runs the first step synchronously.
 */
using System;
using System.Diagnostics;
using System.Security.Permissions;
using System.Threading;
using Rebex;

namespace System.Runtime.CompilerServices
{
	[HostProtection(SecurityAction.LinkDemand, Synchronization = true, ExternalThreading = true)]
	[DebuggerStepThrough]
	struct AsyncVoidMethodBuilder
	{
		private SynchronizationContext _syncContext;

		public static AsyncVoidMethodBuilder Create()
		{
			return new AsyncVoidMethodBuilder { _syncContext = SynchronizationContext.Current };
		}

		public void SetStateMachine(IAsyncStateMachine stateMachine)
		{
			// empty
		}

		public void SetResult()
		{
			// empty
		}

		public void SetException(Exception exception)
		{
			if (_syncContext != null)
			{
				_syncContext.Post(_ => exception.Rethrow(), null);
			}
			else
			{
				throw exception;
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
