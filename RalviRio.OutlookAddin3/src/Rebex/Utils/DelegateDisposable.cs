using System;

namespace Rebex.Utils
{
    /// <summary>
    /// Disposable that executes delegate when disposed.
    /// </summary>
    internal class DelegateDisposable : IDisposable
    {
        public DelegateDisposable(Action disposeAction)
        {
            // Rejecting null here means a null field in Dispose only ever means the action has
            // already been taken.
            if (disposeAction == null)
                throw new ArgumentNullException(nameof(disposeAction));
            
            _action = disposeAction;
        }
        
        public void Dispose()
        {
            // it will cause that action will be called only once and means thread-safety
            Action action = System.Threading.Interlocked.Exchange(ref _action, null);
            
            // An exception from the action reaches the caller, and the action is not run again on
            // a later Dispose.
            action?.Invoke();
        }
        
        private Action _action;
    }
}
