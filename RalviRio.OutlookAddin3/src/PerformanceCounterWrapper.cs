using System;
using System.Diagnostics;
using System.Security.Permissions;

/// <summary>
/// Generic implementation for the tracking of a performance counter value.
/// </summary>
internal sealed class PerformanceCounterWrapper : IDisposable
{
    public string PerformanceCounterName { get; private set; }

    public string InstanceName { get; private set; }

    public PerformanceCounter ListSize { get; private set; }

    private bool disposed;

    /// <summary>
    /// Initializes a new instance of the <see cref="PerformanceCounterWrapper"/> class.
    /// </summary>
    /// <param name="categoryName">Name of the category.</param>
    /// <param name="performanceCounterName">Name of the performance counter.</param>
    /// <param name="description">Description of the performance counter.</param>
    /// <param name="instanceName">Name of the instance.</param>
    public PerformanceCounterWrapper(string categoryName, string performanceCounterName, string description, string instanceName = null)
    {
        // The counter is always NumberOfItems64, so it holds a plain 64-bit count that Increment,
        // Decrement and Reset change directly.
        PerformanceCounterName = performanceCounterName;
        InstanceName = instanceName;

        var categoryCreationData = new[]
        {
            new CounterCreationData(performanceCounterName, description, PerformanceCounterType.NumberOfItems64),

            };

        // The category must exist before the counter can be opened. It is created only if missing,
        // so an existing category keeps its original counters and instance type.
        PerfomanceCountersHelper.InitializeCategory(categoryName, categoryCreationData, InstanceName);
        // A non-blank instance name opens a multi-instance counter, and its raw value starts at 0.
        ListSize = PerfomanceCountersHelper.InitializeCounter(categoryName, performanceCounterName, InstanceName);
    }

    #region Interface
    public void Increment()
    {
        ListSize.Increment();
    }

    public void Decrement()
    {
        ListSize.Decrement();
    }

    public void Reset()
    {
        // Writing RawValue sets the shared value outright, so other writers to the same instance
        // are overwritten too.
        ListSize.RawValue = 0;
    }

    /// <summary>
    /// Releases unmanaged resources and performs other cleanup operations before the
    /// <see cref="PerformanceCounterWrapper"/> is
    /// reclaimed by garbage collection.
    /// </summary>
    ~PerformanceCounterWrapper()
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
    /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
    /// </param>
    private void Dispose(bool disposing)
    {
        if (!disposed)
        {
            // first delete the dedicated instance
            try
            {
                // The instance is removed even when finalizing. Without this the named instance
                // would stay in the shared counter memory after the process is done with it.
                if (ListSize != null)
                {
                    ListSize.RemoveInstance();
                }
            }
            catch (Exception x)
            {
                DebugLog.Exception("Exception while removing performance counters for "
                    + PerformanceCounterName + ".", x);
            }

            // then the counter itself
            if (disposing)
            {
                // Disposing the PerformanceCounter object touches a managed object, so it is done
                // only on an explicit Dispose call and never from the finalizer.
                try
                {
                    if (ListSize != null)
                    {
                        ListSize.Dispose();
                    }
                }
                catch (Exception x)
                {
                    DebugLog.Exception("Exception while disposing performance counters for "
                        + PerformanceCounterName + ".", x);
                }
            }

            disposed = true;
        }
    }
    #endregion Interface

}
