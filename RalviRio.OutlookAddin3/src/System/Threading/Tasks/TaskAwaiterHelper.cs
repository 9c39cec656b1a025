// Targets .NET Framework 4.0

using System;

namespace System.Threading.Tasks
{
	using Runtime.CompilerServices;
	using SCM = Rebex.Tasks.TaskExtensions;
	using Rebex.Tasks;

	static class TaskAwaiterHelper
	{
		/// <summary>
		/// Runs TaskTools.TryPreventDefaultUnobservedExceptionsBehavior once, before any
		/// continuation is registered through this class.
		/// </summary>
		static TaskAwaiterHelper()
		{
			TaskTools.TryPreventDefaultUnobservedExceptionsBehavior();
		}

		internal static void OnCompleted(Task task, Action continuation, bool captureSyncContext)
		{
			if (task == null) throw new ArgumentNullException("task");
			if (continuation == null) throw new ArgumentNullException("continuation");

			// The context is read now, at registration. If capture is off or no context is
			// current, the continuation runs directly from the task continuation.
			SynchronizationContext syncContext = captureSyncContext ? SynchronizationContext.Current : null;
			if (syncContext != null)
			{
				task.SafeContinueWith(_ => ExecuteActionInSynchronizationContext(syncContext, continuation));
			}
			else
			{
				task.SafeContinueWith(_ => continuation());
			}
		}

		private static void ExecuteActionInSynchronizationContext(SynchronizationContext context, Action action)
		{
			// Post queues the action, so it runs later on the context rather than inside the
			// completing task's continuation.
			context.Post(_ => action(), null);
		}
	}
}
