using System;
using System.Threading;

/// <summary>
/// Provides thread-safe versioning.
/// </summary>
internal sealed class VersionCounter
{
    private long _version;
    private object _syncObj = new object();

    /// <summary>
    /// Initializes a new instance of <see cref="VersionCounter"/> with a version number of 0.
    /// </summary>
    public VersionCounter() { Interlocked.Exchange(ref _version, 0); }

    /// <summary>
    /// Initializes a new instance of <see cref="VersionCounter"/> with a specific version number.
    /// </summary>
    public VersionCounter(long version) { Interlocked.Exchange(ref _version, version); }

    /// <summary>
    /// Gets or sets the version number.
    /// </summary>
    public long Version
    {
        get { return Interlocked.Read(ref _version); }
        set
        {
            lock (_syncObj)
            {
                Interlocked.Exchange(ref _version, value);
                Monitor.PulseAll(_syncObj);
            }
        }
    }

    /// <summary>
    /// Increments the version number.
    /// </summary>
    public void Increment()
    {
        lock (_syncObj)
        {
            Interlocked.Increment(ref _version);
            Monitor.PulseAll(_syncObj);
        }
    }

    /// <summary>
    /// Waits for the version to change.
    /// </summary>
    /// <param name="fromVersion">The version number to wait for a change from. This is usually the version number previously read.</param>
    /// <param name="millisecondsTimeout">The number of milliseconds to wait.</param>
    /// <returns>True if the version changed while waiting; otherwise false.</returns>
    public bool WaitForVersionChange(long fromVersion, int millisecondsTimeout)
    {
        // Fast path without taking the lock: a change that already happened returns true at once,
        // even with a zero or negative timeout.
        if (Interlocked.Read(ref _version) != fromVersion)
            return true;
        lock (_syncObj)
        {
            // The version is re-checked under the lock before every wait, so a pulse sent between
            // the first read and entering the lock is not missed.
            while (millisecondsTimeout > 0)
            {
                if (Interlocked.Read(ref _version) != fromVersion)
                    return true;
                var stopWatch = System.Diagnostics.Stopwatch.StartNew();
                // A timed-out wait returns false right away; a pulse for some other reason loops
                // back and waits only for the time that is left.
                if (!Monitor.Wait(_syncObj, millisecondsTimeout))
                    return false;
                stopWatch.Stop();
                // Example: 1000 ms asked for, woken after 300 ms with no change, so the next wait
                // is 700 ms.
                millisecondsTimeout -= (int)stopWatch.ElapsedMilliseconds;
            }
        }
        return false;
    }
}
