// Targets .NET Framework 4.0

using System.Runtime.CompilerServices;
using System.Security.Permissions;
using Rebex.Tasks;

namespace System.Threading.Tasks
{
	[HostProtection(SecurityAction.LinkDemand, Synchronization = true, ExternalThreading = true)]
	struct TaskAwaiter<TResult> : INotifyCompletion
	{
		private readonly Task<TResult> _task;
		/// <summary>
		/// When true, OnCompleted resumes on the SynchronizationContext that is current at
		/// registration, if there is one; otherwise the continuation runs wherever the task's
		/// continuation runs.
		/// </summary>
		private readonly bool _continueOnCapturedContext;

		internal TaskAwaiter(Task<TResult> task, bool continueOnCapturedContext)
		{
			// A null task is rejected here, so no other member needs to check for it.
			if (task == null) throw new ArgumentNullException("task");
			_task = task;
			_continueOnCapturedContext = continueOnCapturedContext;
		}

		public bool IsCompleted => _task.IsCompleted;

		public void OnCompleted(Action continuation)
		{
			TaskAwaiterHelper.OnCompleted(_task, continuation, _continueOnCapturedContext);
		}

		public TResult GetResult()
		{
			return _task.GetResult();
		}
	}
}
