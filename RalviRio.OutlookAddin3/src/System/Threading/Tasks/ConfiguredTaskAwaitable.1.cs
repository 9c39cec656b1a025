// Targets .NET Framework 4.0

using System.Runtime.CompilerServices;

namespace System.Threading.Tasks
{
	struct ConfiguredTaskAwaitable<TResult> : INotifyCompletion
	{
		private TaskAwaiter<TResult> _awaiter;

		internal ConfiguredTaskAwaitable(Task<TResult> task, bool continueOnCapturedContext)
		{
			_awaiter = new TaskAwaiter<TResult>(task, continueOnCapturedContext);
		}

		/// <summary>
		/// Returns this struct as its own awaiter; IsCompleted, OnCompleted and GetResult all
		/// forward to a TaskAwaiter built with the continueOnCapturedContext choice.
		/// </summary>
		public ConfiguredTaskAwaitable<TResult> GetAwaiter()
		{
			return this;
		}

		public bool IsCompleted => _awaiter.IsCompleted;

		public void OnCompleted(Action continuation)
		{
			_awaiter.OnCompleted(continuation);
		}

		public TResult GetResult()
		{
			return _awaiter.GetResult();
		}
	}
}
