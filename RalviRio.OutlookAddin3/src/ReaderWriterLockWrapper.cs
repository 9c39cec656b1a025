/// <summary>
/// Wraps ReaderWriterLock so that a lock request which times out raises ServerTimeoutException
/// rather than the ApplicationException the framework class uses. Each acquire overload takes the
/// timeout as either milliseconds or a TimeSpan. Release calls go straight to the underlying lock
/// and must be balanced with the matching acquire on the same thread.
/// </summary>
internal sealed class ReaderWriterLockWrapper {
    private System.Threading.ReaderWriterLock rwlock;

    public ReaderWriterLockWrapper() {
        rwlock = new System.Threading.ReaderWriterLock();
    }

    public void AcquireReaderLock( int millisecondsTimeout ) {
        try {
            // ReaderWriterLock treats -1 (Timeout.Infinite) as waiting without limit. On expiry it
            // throws ApplicationException, which is caught below.
            rwlock.AcquireReaderLock( millisecondsTimeout );
        }
        catch( System.ApplicationException ) {
            throw new RalviRio.Common.Interfaces.ServerTimeoutException( "The timeout expires before the lock request is granted." );
        }
    }

    public void AcquireReaderLock( System.TimeSpan timeout ) {
        try {
            rwlock.AcquireReaderLock( timeout );
        }
        catch( System.ApplicationException ) {
            throw new RalviRio.Common.Interfaces.ServerTimeoutException( "The timeout expires before the lock request is granted." );
        }
    }

    public void AcquireWriterLock( int millisecondsTimeout ) {
        try {
            // The writer lock is exclusive, so this waits for every reader and any other writer to
            // release.
            rwlock.AcquireWriterLock( millisecondsTimeout );
        }
        catch( System.ApplicationException ) {
            throw new RalviRio.Common.Interfaces.ServerTimeoutException( "The timeout expires before the lock request is granted." );
        }
    }

    public void AcquireWriterLock( System.TimeSpan timeout ) {
        try {
            rwlock.AcquireWriterLock( timeout );
        }
        catch( System.ApplicationException ) {
            throw new RalviRio.Common.Interfaces.ServerTimeoutException( "The timeout expires before the lock request is granted." );
        }
    }

    public void ReleaseReaderLock() {
        // The caller must release a lock of the kind it acquired. This wrapper does nothing to
        // enforce that.
        rwlock.ReleaseReaderLock();
    }

    public void ReleaseWriterLock() {
        rwlock.ReleaseWriterLock();
    }
}
