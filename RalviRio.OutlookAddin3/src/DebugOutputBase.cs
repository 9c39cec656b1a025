/*
 * Base for debug log sinks. It formats timestamped events into single lines, and subclasses write
 * those lines by overriding WriteLine.
 */
using System;
using System.Globalization;

internal abstract class DebugOutputBase
{
    public virtual void WriteEvent(DateTime timestampLocal, int managedThreadId, string type, string message)
    {
        // Example: 14:03:07.250 [12] Info: message.
        string prefix = timestampLocal.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture) + " [" + managedThreadId.ToString(CultureInfo.InvariantCulture) + "] " + type + ": ";
        WriteLine(prefix + message);
    }

    public virtual void WriteLine(string line)
    {
    }
}
