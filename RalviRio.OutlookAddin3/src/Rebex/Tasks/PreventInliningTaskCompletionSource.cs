/*
 * Wraps a TaskCompletionSource so that each Set or TrySet call is handed, together with the inner
 * source, to a strategy chosen when the instance is built. Callers await Task, which is the inner
 * source's own task.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace Rebex.Tasks {
	[DebuggerStepThrough]
	internal class PreventInliningTaskCompletionSource<T> {

		readonly TaskCompletionSource<T> _innerTcs;
		readonly IPreventInliningStrategy<T> _preventInliningStrategy;

		public PreventInliningTaskCompletionSource() {

			_innerTcs = new TaskCompletionSource<T>();
			// The strategy is read once from the generic selector for T and kept for the life of
			// this instance.
			_preventInliningStrategy = PreventInliningStrategySelector<T>.SelectedStrategy;
		}

		public bool TrySetException(Exception exception) {
			return _preventInliningStrategy.TrySetException(exception, _innerTcs);
		}

		public bool TrySetException(IEnumerable<Exception> exceptions) {
			return _preventInliningStrategy.TrySetException(exceptions, _innerTcs);
		}

		public void SetException(Exception exception) {
			_preventInliningStrategy.SetException(exception, _innerTcs);
		}

		public void SetException(IEnumerable<Exception> exceptions) {
			_preventInliningStrategy.SetException(exceptions, _innerTcs);
		}

		public bool TrySetResult(T result) {
			return _preventInliningStrategy.TrySetResult(result, _innerTcs);
		}

		public void SetResult(T result) {
			_preventInliningStrategy.SetResult(result, _innerTcs);
		}

		public void SetCanceled() {
			_preventInliningStrategy.SetCanceled(_innerTcs);
		}
		public bool TrySetCanceled() {
			return _preventInliningStrategy.TrySetCanceled(_innerTcs);
		}

		/// <summary>
		/// Returns the inner task itself, so awaiting it sees whatever outcome the strategy
		/// applied.
		/// </summary>
		public Task<T> Task {
			get { return _innerTcs.Task; }
		}
	}
}
