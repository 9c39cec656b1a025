// Targets .NET Framework 4.0

using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using Rebex.Tasks;

namespace System.Threading.Tasks
{
	[HostProtection(SecurityAction.LinkDemand, Synchronization = true, ExternalThreading = true)]
	[DebuggerStepThrough]
	struct TaskAwaiter : INotifyCompletion
	{
		private readonly Task _task;
		/// <summary>
		/// Decides whether the continuation is posted to the caller's SynchronizationContext, which
		/// is read when OnCompleted is called, not when the awaiter is built.
		/// </summary>
		private readonly bool _continueOnCapturedContext;

		internal TaskAwaiter(Task task, bool continueOnCapturedContext)
		{
			if (task == null) throw new ArgumentNullException("task");
			_task = task;
			_continueOnCapturedContext = continueOnCapturedContext;
		}

		public bool IsCompleted => _task.IsCompleted;

		public void OnCompleted(Action continuation)
		{
			TaskAwaiterHelper.OnCompleted(_task, continuation, _continueOnCapturedContext);
		}

		public void GetResult()
		{
			// Delegates to the task's GetResult extension; the non-generic form has no value to
			// return.
			_task.GetResult();
		}
	}
}
