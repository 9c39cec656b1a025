/*
 * Writes lock-wait diagnostics to the event log. XLock calls it with a warning when a waiter
 * passes the long-wait threshold, and with an error when a wait of at least the timeout threshold
 * fails. Each entry holds the handle text and a dump of the lock.
 */
using System.Diagnostics;
using System.Text;

internal static class LockMonitor
{
    public const int LongWaitThresholdMilliseconds = 10000;
    public const int TimeoutThresholdMilliseconds = 5000;

    public static void Report(LockHandle handle, bool timedOut)
    {
        try
        {
            var message = new StringBuilder();
            if (timedOut)
                message.AppendLine(handle.ToString() + " timed out");
            else
                message.AppendLine(handle.ToString());
            message.AppendLine();
            message.AppendLine(handle.XLock.Dump());
            message.AppendLine();

            EventLogWriter.WriteEntry(EventLogWriter.GetSourceName("Lock Monitor"), message.ToString(), timedOut ? EventLogEntryType.Error : EventLogEntryType.Warning, 0);
        }
        catch (System.Exception ex)
        {
            // Reporting is best effort: a failure is only logged and never reaches the waiting
            // caller.
            DebugLog.ExceptionInContext("XLockMonitor", ex, "Report");
        }
    }
}
