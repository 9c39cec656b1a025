/*
 * Supplies per-type strategies for completing a TaskCompletionSource<T>. The selector picks one
 * strategy for each closed type T, once, from the base selector's IsTaskInliningBugFreePlatform
 * flag. The old-platform strategy forwards every call to the NoTaskInlining extensions, which
 * queue the completion on a pooled thread and block the caller until the task finishes. The
 * new-platform strategy calls the TaskCompletionSource methods directly.
 */
using System.Threading.Tasks;

namespace Rebex.Tasks
{
    internal class PreventInliningStrategySelector<T> : PreventInliningStrategySelector
    {
        /// <summary>
        /// Runs once per closed type T, before SelectedStrategy is first read, so the flag is read
        /// a single time and the choice never changes afterwards. For example, the selectors for
        /// int and for string each evaluate it separately.
        /// </summary>
        static PreventInliningStrategySelector()
        {
            SelectedStrategy = PreventInliningStrategySelector.IsTaskInliningBugFreePlatform
                ? NewPlatformPreventInliningStrategy<T>.Default
                : OldPlatformPreventInliningStrategy<T>.Default;
        }

        public static IPreventInliningStrategy<T> SelectedStrategy { get; private set; }
    }

    internal class OldPlatformPreventInliningStrategy<T> : IPreventInliningStrategy<T>
    {
        /// <summary>
        /// One stateless instance per closed T, shared by every caller through Default.
        /// </summary>
        private static IPreventInliningStrategy<T> _default = new OldPlatformPreventInliningStrategy<T>();
        public static IPreventInliningStrategy<T> Default => _default;

        public bool TrySetResult(T result, TaskCompletionSource<T> tcs)
        {
            // Blocks until the task completes. Returns false without queuing anything when the
            // task is already completed or another call on the same task is in progress.
            return tcs.TrySetResultNoTaskInlining(result);
        }

        public void SetResult(T result, TaskCompletionSource<T> tcs)
        {
            // Unlike the Try form, this throws InvalidOperationException when the task was already
            // completed or is being completed by another call.
            tcs.SetResultNoTaskInlining(result);
        }

        public bool TrySetException(System.Collections.Generic.IEnumerable<System.Exception> exceptions, TaskCompletionSource<T> tcs)
        {
            return tcs.TrySetExceptionNoTaskInlining(exceptions);
        }

        public bool TrySetException(System.Exception exception, TaskCompletionSource<T> tcs)
        {
            return tcs.TrySetExceptionNoTaskInlining(exception);
        }

        public void SetException(System.Collections.Generic.IEnumerable<System.Exception> exceptions, TaskCompletionSource<T> tcs)
        {
            tcs.SetExceptionNoTaskInlining(exceptions);
        }

        public void SetException(System.Exception exception, TaskCompletionSource<T> tcs)
        {
            tcs.SetExceptionNoTaskInlining(exception);
        }

        public void SetCanceled(TaskCompletionSource<T> tcs)
        {
            tcs.SetCanceledNoTaskInlining();
        }

        public bool TrySetCanceled(TaskCompletionSource<T> tcs)
        {
            return tcs.TrySetCanceledNoTaskInlining();
        }
    }

    internal class NewPlatformPreventInliningStrategy<T> : IPreventInliningStrategy<T>
    {
        private static IPreventInliningStrategy<T> _default = new NewPlatformPreventInliningStrategy<T>();
        public static IPreventInliningStrategy<T> Default => _default;

        public bool TrySetResult(T result, TaskCompletionSource<T> tcs)
        {
            // Completes inline on the caller's thread, so the task's continuations may run
            // synchronously inside this call.
            return tcs.TrySetResult(result);
        }

        public void SetResult(T result, TaskCompletionSource<T> tcs)
        {
            tcs.SetResult(result);
        }

        public bool TrySetException(System.Collections.Generic.IEnumerable<System.Exception> exceptions, TaskCompletionSource<T> tcs)
        {
            return tcs.TrySetException(exceptions);
        }

        public bool TrySetException(System.Exception exception, TaskCompletionSource<T> tcs)
        {
            return tcs.TrySetException(exception);
        }

        public void SetException(System.Collections.Generic.IEnumerable<System.Exception> exceptions, TaskCompletionSource<T> tcs)
        {
            tcs.SetException(exceptions);
        }

        public void SetException(System.Exception exception, TaskCompletionSource<T> tcs)
        {
            tcs.SetException(exception);
        }

        public bool TrySetCanceled(TaskCompletionSource<T> tcs)
        {
            return tcs.TrySetCanceled();
        }

        public void SetCanceled(TaskCompletionSource<T> tcs)
        {
            tcs.SetCanceled();
        }
    }
}
