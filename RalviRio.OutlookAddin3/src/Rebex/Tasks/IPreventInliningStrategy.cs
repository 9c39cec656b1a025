/*
 * Routes the completion of a TaskCompletionSource with a result, exceptions or cancellation
 * through a strategy object. As with the TaskCompletionSource methods of the same names, each Try
 * variant returns a bool saying whether completion took effect.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Rebex.Tasks
{
	internal interface IPreventInliningStrategy<T>
	{
		bool TrySetResult(T result, TaskCompletionSource<T> tcs);
		void SetResult(T result, TaskCompletionSource<T> tcs);
		bool TrySetException(IEnumerable<Exception> exceptions, TaskCompletionSource<T> tcs);
		bool TrySetException(Exception exception, TaskCompletionSource<T> tcs);
		void SetException(IEnumerable<Exception> exceptions, TaskCompletionSource<T> tcs);
		void SetException(Exception exception, TaskCompletionSource<T> tcs);
		bool TrySetCanceled(TaskCompletionSource<T> tcs);
		void SetCanceled(TaskCompletionSource<T> tcs);
	}
}
