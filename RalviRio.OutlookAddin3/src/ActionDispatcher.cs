/*
 * Runs delegates on one dedicated worker thread while the calling thread blocks until each
 * finishes. Invoke wraps the delegate with a fresh AutoResetEvent in an ActionContainer and
 * enqueues it on a single-thread ProducerConsumerQueue. ActionContainerCallback runs it on that
 * thread and records any exception before signalling. Invoke then rethrows that exception on the
 * caller's thread.
 */
using RalviRio.Core;
internal sealed class ActionDispatcher : System.IDisposable {
    private ProducerConsumerQueue<ActionContainer> _pcq;

    public ActionDispatcher() {
        // One consumer thread, so queued actions run strictly one at a time in enqueue order.
        _pcq = new ProducerConsumerQueue<ActionContainer>( 1, ActionContainerCallback );
    }

    public void Dispose() {
        // Disposing the queue lets its worker thread finish the actions already queued, then joins
        // it.
        DisposeHelper.DisposeAndNull( ref _pcq );
    }

    public void Invoke( System.Action action ) {
        // will be executed on other thread. for not causing SecurityExceptions we cannot
        // use captured variables
        ActionContainer actionContainer = new ActionContainer();
        actionContainer.Action = action;
        actionContainer.ExecWaitHandle = new System.Threading.AutoResetEvent(false);

        _pcq.Enqueue( actionContainer );
        // Blocks until the callback has run and signalled. Disposing the handle right after is
        // possible because Set was already called on it.
        actionContainer.ExecWaitHandle.WaitOne();
        DisposeHelper.DisposeAndNull( ref actionContainer.ExecWaitHandle );

        // The callback stores the exception before calling Set, so it is visible here once WaitOne
        // returns.
        if( actionContainer.Exception != null ) {
            throw actionContainer.Exception;
        }
    }

    private static void ActionContainerCallback( ActionContainer actionContainer ) {
        try {
            actionContainer.Action();
        }
        catch( System.Exception e ) {
            // Prepares the captured exception so that the rethrow in Invoke keeps the worker
            // thread's stack trace.
            ExceptionFormatter.PreserveStackTraceBeforeRethrow( e );
            actionContainer.Exception = e;
        }
        // Reached after both success and failure, so Invoke never waits forever on an action that
        // threw.
        actionContainer.ExecWaitHandle.Set();
    }

    private class ActionContainer {
        public System.Action Action;
        public System.Threading.EventWaitHandle ExecWaitHandle;
        public System.Exception Exception;
    }
}
