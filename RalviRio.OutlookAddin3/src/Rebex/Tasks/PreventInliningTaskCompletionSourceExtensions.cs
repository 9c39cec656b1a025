/*
 * Copies the final state of an already completed task onto a PreventInliningTaskCompletionSource.
 * A fault becomes its inner exceptions, a cancellation becomes a cancellation, and otherwise the
 * task's result is set.
 */
using System;
using System.Threading.Tasks;

namespace Rebex.Tasks
{
    internal static class PreventInliningTaskCompletionSourceExtensions
    {
        public static void TryCompleteFromTask<TR, TRR>(this PreventInliningTaskCompletionSource<TR> source, Task<TRR> sourceTask) where TRR : TR
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            if (sourceTask == null)
                throw new ArgumentNullException(nameof(sourceTask));
            // A pending source task is rejected rather than awaited.
            if (!sourceTask.IsCompleted)
                throw new ArgumentException(nameof(sourceTask));

            if (source.tryCompleteExceptionalFromTask(sourceTask))
                return;

            // Result is read only after the faulted and canceled cases have returned, since
            // reading it on a faulted task would throw. The Try call's return value is discarded.
            source.TrySetResult(sourceTask.Result);
        }

        public static void TryCompleteFromTask<TR>(this PreventInliningTaskCompletionSource<TR> source, Task sourceTask)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            if (sourceTask == null)
                throw new ArgumentNullException(nameof(sourceTask));
            if (!sourceTask.IsCompleted)
                throw new ArgumentException(nameof(sourceTask));

            if (source.tryCompleteExceptionalFromTask(sourceTask))
                return;

            // A plain Task carries no value, so when TR is int, for example, the source receives
            // 0.
            source.TrySetResult(default(TR));
        }

        private static bool tryCompleteExceptionalFromTask<TR>(this PreventInliningTaskCompletionSource<TR> source, Task sourceTask)
        {
            // Faulted is checked first, and passing InnerExceptions hands over the original
            // exceptions rather than the wrapping AggregateException.
            if (sourceTask.IsFaulted)
            {
                source.TrySetException(sourceTask.Exception.InnerExceptions);
                return true;
            }

            if (sourceTask.IsCanceled)
            {
                source.TrySetCanceled();
                return true;
            }

            return false;
        }
    }
}
