internal static class OperationContext {
    private class ContextScope : System.IDisposable {
        /// <summary>
        /// Restored on dispose, so nested Attach calls unwind in reverse order.
        /// </summary>
        private oz _oldContext;

        internal ContextScope(oz oldContext ) {
            _oldContext = oldContext;
        }

        public void Dispose() {
            _current = _oldContext;
        }
    }

    /// <summary>
    /// Each thread has its own current context; a context attached on one thread is not seen by
    /// others.
    /// </summary>
    [System.ThreadStatic]
    private static oz _current;

    public static void SafeToCancel() {
        if( _current != null ) {
            _current.SafeToCancel();
        }
    }

    /// <summary>
    /// Dispose the returned scope on the same thread to restore the previous context.
    /// </summary>
    public static System.IDisposable Attach( oz context ) {
        ContextScope oldContext = new ContextScope( _current );
        _current = context;
        return oldContext;
    }
}
