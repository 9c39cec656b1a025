/*
 * Pairs a ProcessingQueue with one state value. Each job, when its turn comes, reads the current
 * state and gets a setter to store a new one, so jobs see state changes in queue order. The queue
 * object also serves as the lock guarding the state.
 */
using System;
using System.Threading.Tasks;

namespace Rebex.AsyncHelpers
{
	internal class StatefulProcessingQueue<TState> : IDisposable
	{
		public delegate void StateSetter(TState state);

		public StatefulProcessingQueue(TState initState)
		{
			SetState(initState);
		}

		public TState State
		{
			get
			{
				lock (_queue)
					return _state;
			}
		}

		public void Dispose()
		{
			_queue.Dispose();
		}

		public Task Enqueue(Func<TState, StateSetter, Task> getTask)
		{
			return _queue.Enqueue(() =>
			{
				TState state;
				lock (_queue)
					state = _state;
				return getTask(state, SetState);
			});
		}

		public Task<T> Enqueue<T>(Func<TState, StateSetter, Task<T>> getTask)
		{
			return _queue.Enqueue(() =>
			{
				TState state;
				lock (_queue)
					state = _state;
				return getTask(state, SetState);
			});
		}

		private void SetState(TState state)
		{
			lock (_queue)
				_state = state;
		}

		private readonly ProcessingQueue _queue = new ProcessingQueue();
		private TState _state;
	}
}
