// Targets .NET Framework 4.0

using System.Runtime.CompilerServices;

namespace System.Threading.Tasks
{
	struct ConfiguredTaskAwaitable : INotifyCompletion
	{
		private TaskAwaiter _awaiter;

		internal ConfiguredTaskAwaitable(Task task, bool continueOnCapturedContext)
		{
			_awaiter = new TaskAwaiter(task, continueOnCapturedContext);
		}

		/// <summary>
		/// Acts as its own awaiter for a non-generic Task and forwards every member to a
		/// TaskAwaiter; GetResult returns nothing but still goes through the task's GetResult.
		/// </summary>
		public ConfiguredTaskAwaitable GetAwaiter()
		{
			return this;
		}

		public bool IsCompleted => _awaiter.IsCompleted;

		public void OnCompleted(Action continuation)
		{
			_awaiter.OnCompleted(continuation);
		}

		public void GetResult()
		{
			_awaiter.GetResult();
		}
	}
}
