/*
 * Writes messages to the Windows event log under a source name built from the application name
 * with spaces removed, plus an optional sub-source and the instance ID in parentheses. The
 * formatting WriteEntry overload expands $ placeholders, mirrors the text to DebugLog at the
 * matching level, then calls the raw overload, which skips the event log in any test context.
 * Information, Warning and Error are shortcuts for it, and any exception there is logged to
 * DebugLog instead of propagating.
 */
using RalviRio.Core;
using RalviRio.Common.Types;
internal static class EventLogWriter {
    private static string LogAppName {
        get {
            return FormatBaseSourceName(AppInfo.GetFullAppName(false));
        }
    }
    private static string AppendInstanceID(string source) {
        if (source == null) {
            source = "";
        }
        if (!string.IsNullOrEmpty(AppInfo.SPEInstanceID)) {
            // E.g. source "MyApp Sync" with instance ID "7" becomes "MyApp Sync (7)"; with no
            // instance ID it stays unchanged.
            source = source + " (" + AppInfo.SPEInstanceID + ")";
        }
        return source;
    }
    public static string FormatBaseSourceName(string baseSourceName) {
        if (string.IsNullOrEmpty(baseSourceName)) {
            return "";
        }
        return baseSourceName.Replace(" ", "");
    }
    public static string GetSourceName(string subSource = "") {
        // A whitespace-only sub-source is treated as none, so no trailing space is added.
        if (!string.IsNullOrWhiteSpace(subSource)) {
            return AppendInstanceID(LogAppName + " " + subSource);
        }
        return AppendInstanceID(LogAppName);
    }
    public static void WriteEntry(string source, string message, System.Diagnostics.EventLogEntryType type, int eventID) {
        if (!TestContextDetector.InAnyTestContext) {
            System.Diagnostics.EventLog.WriteEntry(source, message, type, eventID);
        }
    }
    public static void WriteEntry(System.Diagnostics.EventLogEntryType type, string str, params object[] args) {
        try {
            // Formatting runs only when arguments are given, so a message containing a literal '$'
            // passes through unchanged without args.
            if (args != null && args.Length != 0) {
                str = StringUtil.DollarFormat(str, args);
            }
            // Other entry types, such as audit types, are not mirrored to DebugLog but are still
            // written below.
            switch (type) {
            case System.Diagnostics.EventLogEntryType.Information:
                DebugLog.Info("Windows Event Log: $", new object[]{str});
                break;
            case System.Diagnostics.EventLogEntryType.Warning:
                DebugLog.Warn("Windows Event Log: $", new object[]{str});
                break;
            case System.Diagnostics.EventLogEntryType.Error:
                DebugLog.Error("Windows Event Log: $", new object[]{str});
                break;
            }
            WriteEntry(GetSourceName(""), str, type, 0);
        } catch (System.Exception ex) {
            DebugLog.ExceptionInContext("WindowsEventLog", ex, "WriteEntry", 85);
        }
    }
    public static void Information(string str, params object[] args) {
        WriteEntry(System.Diagnostics.EventLogEntryType.Information, str, args);
    }
    public static void Warning(string str, params object[] args) {
        WriteEntry(System.Diagnostics.EventLogEntryType.Warning, str, args);
    }
    public static void Error(string str, params object[] args) {
        WriteEntry(System.Diagnostics.EventLogEntryType.Error, str, args);
    }
}
