using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using RalviRio.Common.Types;

/// <summary>
/// Thread-safe exclusive or shared non-reentrant lock.
/// </summary>
internal sealed class XLock : IDisposable
{
    private readonly string _name;
    private readonly QueueLengthTrackingCollection _queue;
    private readonly CountedCollection<LockHandle> _locksHeld;
    private bool _isDisposed;
    private LockPerformanceCounter _performanceCounter;
    private readonly object _syncObj = new object();

    /// <summary>
    /// Creates a new XLock with the specified name.
    /// </summary>
    /// <param name="name">The name for the lock.</param>
    /// <param name="usePerformanceCounter">True if a LockPerformanceCounter shall be used.</param>
    public XLock(string name, bool usePerformanceCounter = false)
    {
        if (name == null)
            throw new ArgumentNullException("name");

        _name = name;

        // Home editions never get a performance counter. A failure to create one is only logged,
        // and the lock then runs without counters.
        if (usePerformanceCounter && AppInfo.ProductType != RalviRio.Common.Types.ProductType.Home)
        {
            try
            {
                _performanceCounter = new LockPerformanceCounter(Name);
            }
            catch (Exception ex)
            {
                DebugLog.Exception(string.Format("Creation of performance counter failed for XLock {0}", Name), ex);
            }
        }

        _queue = new QueueLengthTrackingCollection(_performanceCounter);
        _locksHeld = new CountedCollection<LockHandle>(_performanceCounter != null ? _performanceCounter.LocksHeld : null);
    }
    /// <summary>
    /// Releases all resources associated with this XLock.
    /// </summary>
    public void Dispose()
    {
        // grab the lock
        var handle = LockHandle.Create(this, true, false, "Dispose");
        bool maintenanceTaskRunning;
        // Dispose first takes the lock exclusively at high priority, so it waits for every current
        // holder to release before marking the lock disposed.
        InternalTryEnterLock(handle, true, -1, out maintenanceTaskRunning);

        lock (_syncObj)
        {
            // mark as disposed
            _isDisposed = true;

            // pump the queue (will dump all remaining queue handles and set their waithandle)
            InternalProcessQueue();
        }

        // dispose our own handle
        handle.Dispose();

        // GC.SuppressFinalize is called even though no finalizer is shown here.
        GC.SuppressFinalize(this);
    }
    /// <summary>
    /// Queues the handle, waits for it to be granted and then always takes it off the queue.
    /// Returns true only if the lock was granted within the timeout. A timeout of -1
    /// (Timeout.Infinite) never returns false.
    /// </summary>
    bool InternalTryEnterLock(LockHandle handle, bool highPriority, int millisecondsTimeout, out bool maintenanceTaskRunning)
    {
        int maintenanceTaskTimeout;

        bool disposed;
        bool success;

        lock (_syncObj)
        {
            // check if disposed
            if (_isDisposed)
                throw new ObjectDisposedException("XLock");

            // put handle into _queue
            if (highPriority)
                _queue.Insert(0, handle);
            else
                _queue.Add(handle);

            // process queue
            InternalProcessQueue();
        }

        maintenanceTaskTimeout = millisecondsTimeout;
        // Waits longer than the long-wait threshold (10000 ms) are split. The first slice waits up
        // to the threshold and reports a warning if the lock is still not granted. The rest of the
        // timeout is then waited. Infinite stays infinite.
        if (LockMonitor.LongWaitThresholdMilliseconds < millisecondsTimeout)
        {
            if (!handle.__WaitHandle.WaitOne(LockMonitor.LongWaitThresholdMilliseconds))
                LockMonitor.Report(handle, false);
            if (maintenanceTaskTimeout != System.Threading.Timeout.Infinite)
                maintenanceTaskTimeout -= LockMonitor.LongWaitThresholdMilliseconds;
        }
        // A wait of 0 is legal here and only polls the current state of the handle.
        handle.__WaitHandle.WaitOne(maintenanceTaskTimeout);

        lock (_syncObj)
        {
            disposed = _isDisposed;

            // remove handle from queue
            _queue.Remove(handle);

            // check whether a maintenance task holds lock
            maintenanceTaskRunning = false;
            // This flag is read by Acquire to report whether a maintenance task was holding the
            // lock when the wait ended.
            foreach (var heldLock in _locksHeld)
                maintenanceTaskRunning |= heldLock.MaintenanceTask;

            // Removing a handle that timed out can unblock the requests behind it, so the queue is
            // processed again.
            InternalProcessQueue();
        }
        // if lock was acquired, will be true
        success = handle.__WaitHandle.WaitOne(0);
        handle.__WaitHandle.Dispose();

        // After disposal, every queued handle was set only to wake it. The set event does not mean
        // the lock was granted, so this throws instead.
        if (disposed)
            throw new ObjectDisposedException("XLock");
        if (millisecondsTimeout == System.Threading.Timeout.Infinite && !success)
            throw new InvalidOperationException("Internal check error: InternalTryEnterLock called with Timeout.Infinite, but returned false.");
        if (!success && millisecondsTimeout >= LockMonitor.TimeoutThresholdMilliseconds)   // only when wait time is substantial
            LockMonitor.Report(handle, true);
        return success;
    }
    /// <summary>
    /// Must be called while _syncObj is held. Grants go strictly in queue order. An exclusive
    /// request at the head blocks every request behind it, so shared requests cannot starve it. A
    /// run of shared requests is granted together until an exclusive one is reached.
    /// </summary>
    void InternalProcessQueue()
    {
        if (_isDisposed)
        {
            for (var i = _queue.Count - 1; i >= 0; i--)
            {
                _queue[i].__WaitHandle.Set();
                _queue.RemoveAt(i);
            }
        }
        else
        {
            while (_queue.Count > 0)
            {
                var nextHandle = _queue[0];

                if (nextHandle.Exclusive)
                {
                    // An exclusive request is granted only when nothing at all is held.
                    if (_locksHeld.Count > 0)
                        break;
                    _queue.RemoveAt(0);
                    _locksHeld.Add(nextHandle);
                    nextHandle.HoldTime = DateTime.UtcNow;
                    nextHandle.__WaitHandle.Set();
                    break;
                }

                // Holders are never a mix of kinds: while an exclusive lock is held, it is the
                // only entry, so checking the first entry is enough.
                if (_locksHeld.Count > 0 && _locksHeld[0].Exclusive)
                    break;
                _queue.RemoveAt(0);
                _locksHeld.Add(nextHandle);
                nextHandle.HoldTime = DateTime.UtcNow;
                nextHandle.__WaitHandle.Set();
            }
        }
    }

    internal void ExitLock(LockHandle handle)
    {
        lock (_syncObj)
        {
            // Releasing a handle that is not held is tolerated as long as the collection's Remove
            // tolerates it. The queue is always pumped afterwards.
            _locksHeld.Remove(handle);
            InternalProcessQueue();

        }
    }

    /// <summary>
    /// Enters the lock.
    /// </summary>
    /// <param name="exclusive">Indicates whether the lock shall be shared or exclusive.</param>
    /// <param name="millisecondsTimeout">The number of milliseconds to wait, or <c>System.Threading.Timeout.Infinite</c> (-1) to wait indefinitely.</param>
    /// <param name="highPriority">Places the lock requrest at the top of the queue.</param>
    /// <param name="maintenanceTask">Indicates that this lock aquisition is used by a maintenance task.</param>
    /// <returns>An IDisposable object whose <see cref="Dispose"/> method invokes <see cref="XLock.ExitLock"/>.</returns>
    public IDisposable Acquire(bool exclusive, int millisecondsTimeout, bool highPriority = false, bool maintenanceTask = false, [CallerMemberName] string handleName = null)
    {
        // create the handle and enter the lock
        var handle = LockHandle.Create(this, exclusive, maintenanceTask, handleName);
        bool maintenanceTaskRunning;
        var success = InternalTryEnterLock(handle, highPriority, millisecondsTimeout, out maintenanceTaskRunning);
        if (!success)
        {
            if (this._performanceCounter != null)
                this._performanceCounter.LogFailed();
            // Any failure to acquire is thrown as MaintenanceTimeoutException, whether or not a
            // maintenance task was the cause.
            throw new MaintenanceTimeoutException(maintenanceTaskRunning);
        }
        return handle;
    }

    /// <summary>
    /// Dumps the current status of this <see cref="XLock"/>.
    /// </summary>
    /// <returns>The dumped status of this lock.</returns>
    /// <remarks>Mainly provided for tracing purposes.</remarks>
    public string Dump()
    {
        var text = new StringBuilder();
        lock (_syncObj)
        {
            text.AppendLine("XLock Name: " + _name);

            if (_locksHeld.Count > 0)
            {
                text.AppendLine();
                text.AppendLine("Locks currently held:");
                for (var i = 0; i < _locksHeld.Count; i++)
                    text.AppendLine("\t[" + i.ToString(CultureInfo.InvariantCulture) + "] " + _locksHeld[i].ToString());
            }
            else
            {
                text.AppendLine();
                text.AppendLine("No locks are currently held.");
            }

            if (_queue.Count > 0)
            {
                text.AppendLine();
                text.AppendLine("Queue:");
                for (var i = 0; i < _queue.Count; i++)
                {
                    text.Append("\t[" + i.ToString(CultureInfo.InvariantCulture) + "] ");
                    text.AppendLine(_queue[i].ToString());
                }
            }
        }
        return text.ToString().Trim();
    }

    /// <summary>
    /// Gets the name of this lock as specified in the constructor.
    /// </summary>
    public string Name { get { return _name; } }
}
