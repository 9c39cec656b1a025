/// <summary>
/// Times one operation from construction: the constructor starts a stopwatch and logs the start
/// message as Information, and Success or Failure stops it and logs its message as Information or
/// Error with " Time elapsed: Nms" appended. PrevArgs holds the arguments of the latest of these
/// calls. Stop does not reset, so a second Success reports the same elapsed time.
/// </summary>
internal sealed class OperationTimer {
    private object[] _prevArgs;
    private System.Diagnostics.Stopwatch _stopwatch;
    public object[] PrevArgs {
        get {
            return _prevArgs;
        }
        private set {
            _prevArgs = value;
        }
    }
    public OperationTimer(string startMessage, params object[] args) {
        _stopwatch = new System.Diagnostics.Stopwatch();
        _stopwatch.Start();
        PrevArgs = args;
        EventLogWriter.WriteEntry(System.Diagnostics.EventLogEntryType.Information, startMessage, args);
    }
    public void Success(string successMessage, params object[] args) {
        _stopwatch.Stop();
        successMessage += string.Format(" Time elapsed: {0}ms", _stopwatch.ElapsedMilliseconds);
        EventLogWriter.WriteEntry(System.Diagnostics.EventLogEntryType.Information, successMessage, args);
        PrevArgs = args;
    }
    public void Failure(string errorMessage, params object[] args) {
        _stopwatch.Stop();
        errorMessage += string.Format(" Time elapsed: {0}ms", _stopwatch.ElapsedMilliseconds);
        EventLogWriter.WriteEntry(System.Diagnostics.EventLogEntryType.Error, errorMessage, args);
        PrevArgs = args;
    }
}
