/// <summary>
/// Invokes a callback periodically on thread-pool timer threads, starting at once, while skipping
/// ticks that would overlap a run still in progress. TryEnter on a private lock drops a tick if the
/// previous callback has not returned. Dispose blocks until callbacks already running have
/// completed.
/// </summary>
internal sealed class CallbackTimer : System.IDisposable {
    private System.Threading.TimerCallback _callback;
    private object _state;
    private object _sync;
    private System.Threading.Timer _timer;

    public CallbackTimer( System.Threading.TimerCallback callback, object state, uint periodMilliseconds ) {
        if( callback == null ) {
            throw new System.ArgumentNullException( "callback" );
        }
        _callback = callback;
        // The callback always receives this stored state, not the state passed in by the timer.
        _state = state;
        _sync = new object();
        _timer = new System.Threading.Timer( TimerCallback, state, 0u, periodMilliseconds );
    }

    public void Dispose() {
        if( _timer != null ) {
            System.Threading.ManualResetEvent mre = new System.Threading.ManualResetEvent( false );
            // Dispose(WaitHandle) signals the event once all pending callbacks have finished. When
            // it returns false (timer already disposed), no wait is made.
            if( _timer.Dispose( mre ) ) {
                mre.WaitOne();
            }
            _timer = null;
        }
    }

    private void TimerCallback( object state ) {
        // A tick arriving while the callback still runs is skipped, not queued, so runs never
        // overlap.
        if( System.Threading.Monitor.TryEnter( _sync ) ) {
            try {
                _callback( _state );
            }
            finally {
                System.Threading.Monitor.Exit( _sync );
            }
        }
    }
}
