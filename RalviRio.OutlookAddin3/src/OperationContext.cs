/// <summary>
/// Tracks the current background task per thread, so code deep in a call can signal SafeToCancel
/// without a parameter. Attach installs a task and returns a scope whose Dispose restores the
/// previous one. Nested scopes must be disposed in reverse order, on the thread that attached them.
/// </summary>
internal static class OperationContext {
    private class ContextScope : System.IDisposable {
        private IBackgroundTask _oldContext;

        internal ContextScope(IBackgroundTask oldContext ) {
            _oldContext = oldContext;
        }

        public void Dispose() {
            _current = _oldContext;
        }
    }

    [System.ThreadStatic]
    private static IBackgroundTask _current;

    public static void SafeToCancel() {
        // With no task attached on this thread, the call does nothing.
        if( _current != null ) {
            _current.SafeToCancel();
        }
    }

    public static System.IDisposable Attach( IBackgroundTask context ) {
        ContextScope oldContext = new ContextScope( _current );
        _current = context;
        return oldContext;
    }
}
