/// <summary>
/// Timeout exception that also reports whether a maintenance task was running when the timeout
/// happened.
/// </summary>
internal sealed class MaintenanceTimeoutException : System.TimeoutException {
    public bool MaintenanceTaskRunning {
        get; private set;
    }
    public MaintenanceTimeoutException( bool maintenanceTaskRunning ) {
        MaintenanceTaskRunning = maintenanceTaskRunning;
    }
}
