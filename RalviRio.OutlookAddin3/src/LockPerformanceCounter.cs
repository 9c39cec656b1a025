using System;
using System.Diagnostics;
using System.Security.Permissions;
using RalviRio.Common.Types;

/// <summary>
/// Generic implementation for the tracking of a performance counter value.
/// </summary>
internal sealed class LockPerformanceCounter : IDisposable
{
    public PerformanceCounter QueueLength { get; private set; }
    public PerformanceCounter ExclusiveLocksInQueue { get; private set; }
    public PerformanceCounter FailedLocks { get; private set; }

    public PerformanceCounter AverageWaitTimeInQueue { get; private set; }
    public PerformanceCounter AverageBase { get; private set; }

    public PerformanceCounter LocksHeld { get; private set; }

    private static readonly string CounterNameQueueLength = "Queue length";
    private static readonly string CounterNameExclusiveLocksInQueue = "Exclusive locks in queue";
    private static readonly string CounterNameFailedLocks = "Failed lock requests/s";
    private static readonly string CounterNameLocksHeld = "Locks held";
    private static readonly string CounterNameWaitTime = "Avg. wait time in queue in ms";
    private static readonly string CounterNameWaitTimeBase = "AverageWaitTimeBase";

    private string _instance;

    private bool disposed;

    /// <summary>
    /// Initializes a new instance of the <see cref="LockPerformanceCounter"/> class.
    /// </summary>
    /// <param name="instance">Instance name</param>
    internal LockPerformanceCounter(string instance)
    {
        // When an SPE instance id is set it becomes a prefix, e.g. "7" and "Main" give "7.Main",
        // so several service instances keep separate counter instances.
        _instance = instance;

        if(!string.IsNullOrEmpty(AppInfo.SPEInstanceID))
        {
            _instance = AppInfo.SPEInstanceID + "." + _instance;
        }

        // An AverageCount64 counter needs its AverageBase counter to follow directly in the same
        // category, so these two entries must stay adjacent and in this order.
        var categoryCreationData = new[]
        {
            new CounterCreationData(CounterNameQueueLength, "Number of lock requests in XLock queue", PerformanceCounterType.NumberOfItems64),
            new CounterCreationData(CounterNameExclusiveLocksInQueue, "Number of exclusive lock requests in XLock queue", PerformanceCounterType.NumberOfItems64),
            new CounterCreationData(CounterNameFailedLocks, "Failed xlock requests per second", PerformanceCounterType.CounterDelta32),
            new CounterCreationData(CounterNameLocksHeld, "Number of active locks", PerformanceCounterType.NumberOfItems64),

            new CounterCreationData(CounterNameWaitTime, "Average queue wait time in ms", PerformanceCounterType.AverageCount64),
            new CounterCreationData(CounterNameWaitTimeBase, CounterNameWaitTimeBase, PerformanceCounterType.AverageBase),
        };

        PerfomanceCountersHelper.InitializeCategory(PerfomanceCountersHelper.XLockCategory, categoryCreationData, _instance);
        QueueLength = PerfomanceCountersHelper.InitializeCounter(PerfomanceCountersHelper.XLockCategory, CounterNameQueueLength, _instance);
        ExclusiveLocksInQueue = PerfomanceCountersHelper.InitializeCounter(PerfomanceCountersHelper.XLockCategory, CounterNameExclusiveLocksInQueue, _instance);
        FailedLocks = PerfomanceCountersHelper.InitializeCounter(PerfomanceCountersHelper.XLockCategory, CounterNameFailedLocks, _instance);

        LocksHeld = PerfomanceCountersHelper.InitializeCounter(PerfomanceCountersHelper.XLockCategory, CounterNameLocksHeld, _instance);

        AverageWaitTimeInQueue = PerfomanceCountersHelper.InitializeCounter(PerfomanceCountersHelper.XLockCategory, CounterNameWaitTime, _instance);
        AverageBase = PerfomanceCountersHelper.InitializeCounter(PerfomanceCountersHelper.XLockCategory, CounterNameWaitTimeBase, _instance);

        // The base starts at 1 while the average's raw value is 0, so the first reading does not
        // divide by zero. This extra count skews every later average slightly.
        AverageBase.Increment();
    }

    #region Interface
    /// <summary>
    /// Increment the queue length by 1, and the exclusive lock count by 1 if it is an exclusive lock request
    /// </summary>
    /// <param name="exclusive"></param>
    internal void QueueLengthIncrement(bool exclusive)
    {
        // QueueLengthIncrement and QueueLengthDecrement must be called in pairs with the same
        // exclusive flag, or ExclusiveLocksInQueue drifts from QueueLength.
        QueueLength.Increment();
        if (exclusive)
        {
            ExclusiveLocksInQueue.Increment();
        }
    }

    /// <summary>
    /// Decrement the queue length by 1, and the exclusive lock count by 1 if it is an exclusive lock request
    /// </summary>
    /// <param name="exclusive"></param>
    internal void QueueLengthDecrement(bool exclusive)
    {
        QueueLength.Decrement();
        if (exclusive)
        {
            ExclusiveLocksInQueue.Decrement();
        }
    }

    /// <summary>
    /// Resets the queue length to 0
    /// </summary>
    internal void ResetQueueLength()
    {
        QueueLength.RawValue = 0;
        ExclusiveLocksInQueue.RawValue = 0;
    }

    /// <summary>
    /// Log the time spent in the XLockQueue
    /// </summary>
    /// <param name="waitTime">Time in ms spent in queue</param>
    internal void LogWaitTime(int waitTime)
    {
        // Each sample adds its wait to the numerator and 1 to the base. For example, waits of 10
        // and 30 ms show (10+30)/(1+2) ≈ 13 ms because of the initial base count.
        AverageWaitTimeInQueue.IncrementBy(waitTime);
        AverageBase.Increment();
    }

    /// <summary>
    /// Increment failed xlocks performance counter
    /// </summary>
    internal void LogFailed()
    {
        FailedLocks.Increment();
    }

    /// <summary>
    /// Releases unmanaged resources and performs other cleanup operations before the
    /// <see cref="LockPerformanceCounter"/> is
    /// reclaimed by garbage collection.
    /// </summary>
    ~LockPerformanceCounter()
    {
        Dispose(false);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources
    /// </summary>
    /// <param name="disposing">
    /// <strong><em>true</em></strong> to release both managed and unmanaged resources; <strong><em>false</em>
    /// </strong> to release only unmanaged resources.
    /// </param>
    private void Dispose(bool disposing)
    {
        if (!disposed)
        {
            // first delete the dedicated instance
            try
            {
                // All instance removals share one try block, so an exception on one counter skips
                // removal of every counter after it.
                if (QueueLength != null)
                {
                    QueueLength.RemoveInstance();
                }

                if (ExclusiveLocksInQueue != null)
                {
                    ExclusiveLocksInQueue.RemoveInstance();
                }

                if (FailedLocks != null)
                {
                    FailedLocks.RemoveInstance();
                }

                if (LocksHeld != null)
                {
                    LocksHeld.RemoveInstance();
                }

                if (AverageWaitTimeInQueue != null)
                {
                    AverageWaitTimeInQueue.RemoveInstance();
                }

                if (AverageBase != null)
                {
                    AverageBase.RemoveInstance();
                }


            }
            catch (Exception x)
            {
                DebugLog.Exception("Exception while removing XLockQueue PerformanceCounter instances", x);
            }

            // then the counter itself
            if (disposing)
            {
                // All Dispose calls share one try block as well, so if an early one throws, the
                // later counters are left undisposed.
                try
                {
                    if (QueueLength != null)
                    {
                        QueueLength.Dispose();
                    }

                    if (ExclusiveLocksInQueue != null)
                    {
                        ExclusiveLocksInQueue.Dispose();
                    }

                    if (FailedLocks != null)
                    {
                        FailedLocks.Dispose();
                    }

                    if (LocksHeld != null)
                    {
                        LocksHeld.Dispose();
                    }

                    if (AverageWaitTimeInQueue != null)
                    {
                        AverageWaitTimeInQueue.Dispose();
                    }

                    if (AverageBase != null)
                    {
                        AverageBase.Dispose();
                    }
                }
                catch (Exception x)
                {
                    DebugLog.Exception("Exception while disposing XLockQueue PerformanceCounter instances", x);
                }
            }

            disposed = true;
        }
    }
    #endregion Interface
}
