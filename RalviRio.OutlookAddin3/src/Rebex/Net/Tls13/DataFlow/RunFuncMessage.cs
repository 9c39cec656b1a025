using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Rebex.Tasks;

namespace Rebex.Net.Tls13.DataFlow
{
    /// <summary>
    /// Provides a message which represents a default task that can be enqueued to a data flow channel.
    /// </summary>
    internal class RunFuncMessage: IRunFuncMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RunFuncMessage"/> class.
        /// </summary>
        /// <param name="func">A default value returning function which should be run.</param>
        /// <param name="tcs">The <see cref="PreventInliningTaskCompletionSource{TResult}"/> task completion source of the message.</param>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="func"/> is <c>null</c>.</exception>
        public RunFuncMessage([NotNull]Func<Task> func, PreventInliningTaskCompletionSource<int> tcs)
        {
            // Fails when the message is built, not later when the channel runs it.
            if (func == null)
            {
                throw new ArgumentNullException(nameof(func));
            }

            Func = func;
            // Tcs is stored as given and is not checked for null.
            Tcs = tcs;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RunFuncMessage"/> class.
        /// </summary>
        /// <param name="func">A default value returning function which should be run.</param>
        public RunFuncMessage([NotNull]Func<Task> func) : this (func, new PreventInliningTaskCompletionSource<int> ())
        {
        }

        private Func<Task> Func { get; set; }

        public PreventInliningTaskCompletionSource<int> Tcs { get; private set; }

        /// <summary>
        /// Exceptions from Func are never rethrown. They are passed on through Tcs, so callers must
        /// observe Tcs.Task and not the returned task.
        /// </summary>
        public async Task Run()
        {
            try
            {
                await Func().ConfigureAwait(false);
                // -1 only signals completion. The function returns no value. TrySet is used so
                // that a completion source that is already finished does not throw.
                Tcs.TrySetResult(-1);
            }
            catch (Exception exception)
            {
                Tcs.TrySetException(exception);
            }
        }

        public virtual Task ProcessMessage(ITlsDataFlowChannel tlsDataFlowChannel)
        {
            return tlsDataFlowChannel.HandleMessageAsync(this);
        }

        /// <exception cref="ArgumentNullException"></exception>
        public static implicit operator RunFuncMessage([NotNull]Func<Task> func)
        {
            if (func == null)
            {
                throw new ArgumentNullException(nameof(func));
            }

            // Each conversion creates a new completion source.
            return new RunFuncMessage(func);
        }
    }
}
