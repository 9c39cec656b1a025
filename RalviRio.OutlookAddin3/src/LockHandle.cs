using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;

/// <summary>
/// Acquired when a lock is held.
/// </summary>
internal sealed class LockHandle : IDisposable
{
    private XLock _xlock;
    private DateTime _acquireTime;
    private DateTime _holdTime;
    private bool _exclusive;
    private bool _maintenanceTask;
    private string _name;

    /// <summary>
    /// Set when the request is granted, or when the lock is disposed. InternalTryEnterLock disposes
    /// it once the wait is over.
    /// </summary>
    internal ManualResetEvent __WaitHandle;

    /// <summary>
    /// Gets the XLock this handle belongs to.
    /// </summary>
    public XLock XLock
    {
        get { return _xlock; }
        private set { _xlock = value; }
    }

    /// <summary>
    /// Gets the time this handle was acquired.
    /// </summary>
    public DateTime AcquireTime
    {
        get { return _acquireTime; }
        private set { _acquireTime = value; }
    }

    /// <summary>
    /// Gets the time this lock was regranted.
    /// </summary>
    public DateTime HoldTime
    {
        get { return _holdTime; }
        internal set { _holdTime = value; }
    }

    /// <summary>
    /// Gets whether this lock is exclusive or shared.
    /// </summary>
    public bool Exclusive
    {
        get { return _exclusive; }
        private set { _exclusive = value; }
    }

    public bool MaintenanceTask
    {
        get { return _maintenanceTask; }
        private set { _maintenanceTask = value; }
    }

    /// <summary>
    /// Gets the name of this lock.
    /// </summary>
    public string Name
    {
        get { return _name; }
        private set { _name = value; }
    }
    /// <summary>
    /// Initializes a new instance of <see cref="LockHandle"/>.
    /// </summary>
    private LockHandle() { }
    /// <summary>
    /// Creates a new instance of <see cref="LockHandle"/>.
    /// </summary>
    /// <param name="xlock">The XLock.</param>
    /// <param name="exclusive">Sets whether the lock is requested in Read-only or readwrite mode.</param>
    /// <param name="maintenanceTask">True, iff the handle is being requested by a maintainance task (e.g. purge).</param>
    /// <param name="name">The name of the caller.</param>
    /// <returns>The new handle.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static LockHandle Create(XLock xlock, bool exclusive, bool maintenanceTask, string name)
    {
        if (xlock == null)
            throw new ArgumentNullException("xlock");

        var now = DateTime.UtcNow;

        return new LockHandle
        {
            XLock = xlock,
            AcquireTime = now,
            Exclusive = exclusive,
            MaintenanceTask = maintenanceTask,
            Name = name,
            __WaitHandle = new ManualResetEvent(false),
        };
    }
    /// <summary>
    /// Releases the XLock aquired with this handle.
    /// </summary>
    public void Dispose()
    {
        // Releasing the handle again calls ExitLock again on the same XLock.
        XLock.ExitLock(this);
    }
    /// <summary>
    /// Returns a string representation of this handle.
    /// </summary>
    /// <returns>A string.</returns>
    public override string ToString()
    {
        var text = Name + " " + (Exclusive ? "<exclusive> " : "");
        // HoldTime stays at default(DateTime) until the lock is granted, so a default value means
        // the handle is still waiting.
        if (HoldTime != default(DateTime))
            return text + "held " + ((int)(DateTime.UtcNow - HoldTime).TotalMilliseconds).ToString(CultureInfo.InvariantCulture) + "ms";
        return text + "waiting " + ((int)(DateTime.UtcNow - AcquireTime).TotalMilliseconds).ToString(CultureInfo.InvariantCulture) + "ms";
    }
}
