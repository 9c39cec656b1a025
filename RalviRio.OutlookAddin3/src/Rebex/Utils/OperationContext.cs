namespace Rebex.Utils {
    using System;
    using System.ComponentModel;
    using System.Threading;

    /// <summary>
    /// Represents context of one asynchronous operation.
    /// </summary>
    internal class OperationContext {
        private readonly AsyncOperation _operation;
        private bool _completed;

        /// <summary>
        /// The operation captures the synchronization context current on the creating thread, so
        /// GetCurrent must run on the thread whose context should receive the callbacks.
        /// </summary>
        private OperationContext() {
            _operation = AsyncOperationManager.CreateOperation(this);
        }

        /// <summary>
        /// Gets the current operation context.
        /// </summary>
        /// <returns>Current operation context.</returns>
        public static OperationContext GetCurrent() {
            return new OperationContext();
        }

        private bool IsDefaultContext {
            // The base SynchronizationContext would only queue to the thread pool, so such
            // contexts run the action inline. Derived contexts, such as the Windows Forms one, do
            // not match the exact type check.
            get { return _operation.SynchronizationContext == null || _operation.SynchronizationContext.GetType() == typeof(SynchronizationContext); }
        }

        private void CheckCompleted() {
            if (_completed)
                throw new InvalidOperationException("Operation already completed.");
        }

        /// <summary>
        /// Raises the operation completion event in a synchronization context-specific manner.
        /// </summary>
        /// <typeparam name="T">Type of parameter.</typeparam>
        /// <param name="suppressContext">if set to <c>true</c> context capture is disabled.</param>
        /// <param name="action">Action to invoke.</param>
        /// <param name="args">The parameter.</param>
        /// <remarks>Completes the asynchronous operation.</remarks>
        public void PostOperationCompleted<T>(bool suppressContext, Action<T> action, T args) {
            this.CheckCompleted();
            // Marked before invoking, so a second completion throws even if the action threw.
            _completed = true;

            // Inline invocation runs the completion on the calling thread before this method
            // returns.
            if (suppressContext || this.IsDefaultContext) {
                action.Invoke(args);
                return;
            }

            _operation.PostOperationCompleted(_ => action.Invoke(args), null);
        }

        /// <summary>
        /// Dispatches an asynchronous progress report in the current context.
        /// </summary>
        /// <typeparam name="T">Type of parameter.</typeparam>
        /// <param name="action">Action to invoke.</param>
        /// <param name="args">The parameter.</param>
        /// <remarks>If action should raise completed event use PostOperationCompleted instead.</remarks>
        public void Post<T>(Action<T> action, T args) {
            this.CheckCompleted();

            if (this.IsDefaultContext) {
                action.Invoke(args);
                return;
            }

            // Asynchronous: this returns before the action runs in the captured context.
            _operation.Post(_ => action.Invoke(args), null);
        }

        /// <summary>
        /// Synchronously invokes action in the current context.
        /// </summary>
        /// <typeparam name="T">Type of parameter.</typeparam>
        /// <param name="action">Action to invoke.</param>
        /// <param name="args">The parameter.</param>
        public void Call<T>(Action<T> action, T args) {
            this.CheckCompleted();

            if (this.IsDefaultContext) {
                action.Invoke(args);
                return;
            }

            // Blocks until the action has run in the captured context. Calling this on that
            // context's own thread waits forever, because the posted action cannot run.
            using (var signal = new ManualResetEvent(false)) {
                _operation.Post(_ => {
                    try {
                        action.Invoke(args);
                    } finally {
                        signal.Set();
                    }
                }, null);

                signal.WaitOne();
            }
        }
    }
}
