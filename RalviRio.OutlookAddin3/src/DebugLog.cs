/*
 * Sends log events to a shared list of outputs and to an optional per-thread output. Arguments are
 * merged into the text first when given, and continuation lines are indented with a tab.
 * SetLiveDebugLogEnabled and AddOutput fill the shared list under a lock, while
 * SetCurrentThreadOutput needs no lock because its field is per thread. Every public writer ends
 * in the three-argument WriteEvent, which swallows all exceptions so logging never throws to the
 * caller. The Debug-prefixed methods and DebugTraceEntry are left out of any call compiled without
 * DEBUG defined.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using RalviRio.Core;

internal static class DebugLog // Is used by MSO Add-in, make changes to 'DebugLog' with care
{
    /// <summary>
    /// Used only as the monitor for the lock statements that guard _outputList.
    /// </summary>
    static object _outputListSyncObj = new ReaderWriterLock();
    static List<DebugOutputBase> _outputList = new List<DebugOutputBase>();
    /// <summary>
    /// Read without the lock so WriteEvent can return early. It is set whenever an output is added
    /// and RemoveAll does not reset it, so it stays true after the first output.
    /// </summary>
    static volatile bool _outputListHasEntries = false;

    /// <summary>
    /// Sends each event to the Windows debug output through OutputDebugString and ignores the
    /// timestamp.
    /// </summary>
    class OutputDebugStringWriter : DebugOutputBase
    {
        [System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        static extern void OutputDebugString(string message);

        public override void WriteEvent(DateTime timestampLocal,  int managedThreadId, string type, string message)
        {
            // Gives "[7] message" for INFO and "[7] WARN: message" for other types, where 7 is the
            // managed thread ID.
            var sb = new System.Text.StringBuilder();
            sb.Append('[');
            sb.Append(managedThreadId.ToString(CultureInfo.InvariantCulture));
            sb.Append(']');
            if (type != "INFO")
            {
                sb.Append(' ');
                sb.Append(type);
                sb.Append(':');
            }
            sb.Append(' ');
            sb.Append(message);
            WriteLine(sb.ToString());
        }

        public override void WriteLine(string line)
        {
            // A null line is passed on as an empty string.
            OutputDebugString(line ?? string.Empty);
        }
    }

    public static void SetLiveDebugLogEnabled(bool value)
    {
        lock (_outputListSyncObj)
        {
            if (value)
            {
                // Only one live writer is kept, so enabling twice adds nothing.
                if (_outputList.FindIndex(m => m is OutputDebugStringWriter) == -1)
                {
                    var liveDebugLogOutput = new OutputDebugStringWriter();
                    // The environment info reaches only the new writer, and it is written before
                    // the writer joins the list. No other output sees it, and it comes before the
                    // writer's first event.
                    ExceptionReport.WriteEnvironmentInfo(s => liveDebugLogOutput.WriteLine(s));
                    _outputList.Add(liveDebugLogOutput);
                    _outputListHasEntries = true;
                }
            }
            else
            {
                _outputList.RemoveAll(m => m is OutputDebugStringWriter);
            }
        }
    }

    public static void AddOutput(DebugOutputBase output)
    {
        lock (_outputListSyncObj)
        {
            _outputList.Add(output);
            _outputListHasEntries = true;
        }
    }
    /// <summary>
    /// Each thread has its own value, so setting or removing it affects only the calling thread.
    /// </summary>
    [ThreadStatic]
    private static DebugOutputBase _currentThreadOutput;
    public static void SetCurrentThreadOutput(DebugOutputBase output)
    {
        _currentThreadOutput = output;
    }
    public static void RemoveCurrentThreadOutput()
    {
        _currentThreadOutput = null;
    }

    public static void WriteEvent(string type, string str)
    {
        // Checks before the call so that a log with no outputs skips the overload's work entirely.
        if (!_outputListHasEntries && _currentThreadOutput == null) return;

        WriteEvent(type, str, null);
    }

    /// <summary>
    /// Catches everything, including a null str or a failing DollarFormat, so callers never see a
    /// logging exception.
    /// </summary>
    public static void WriteEvent(string type, string str, object[] args)
    {
        try
        {
            // Repeated here because this overload is public and can be called directly.
            if (!_outputListHasEntries && _currentThreadOutput == null) return;

            if (args != null)
            {
                str = StringUtil.DollarFormat(str, args);
            }

            // newlines within the message must be prepended with a tab
            // - the Live DebugView will interpret newlines with "INFO: " at the beginning as being part of a new DebugLog entry
            // - the same will be done to visually separate new DebugLog entries when reading the debug log off of the harddrive for easier readability 
            if (str.IndexOfAny(new char[] { '\r', '\n' }) != -1)
            {
                StringBuilder b = new StringBuilder();
                StringReader sr = new StringReader(str);
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    // For example, "a\r\nb" becomes "a\r\n\tb". A trailing newline is dropped,
                    // because ReadLine returns no empty last line.
                    if (b.Length != 0) b.Append("\r\n\t");
                    b.Append(line);
                }
                str = b.ToString();
            }

            // One timestamp is taken per event and shared by all outputs.
            DateTime timestamp = DateTime.Now;
            // Writing under the lock keeps events from different threads from interleaving within
            // an output.
            lock (_outputListSyncObj)
            {
                foreach (DebugOutputBase output in _outputList)
                {
                    // Each output is guarded on its own, so one that throws does not stop the
                    // rest.
                    try
                    {
                        output.WriteEvent(timestamp, Thread.CurrentThread.ManagedThreadId, type, str);
                    }
                    catch
                    {
                    }
                }
                // The thread's own output gets the event after the shared outputs, in addition to
                // them.
                if (_currentThreadOutput != null)
                {
                    try
                    {
                        _currentThreadOutput.WriteEvent(timestamp, Thread.CurrentThread.ManagedThreadId, type, str);
                    }
                    catch
                    {
                    }
                }
            }
        }
        catch
        {
        }
    }

    public static void Info(string str) { WriteEvent("INFO", str); }
    public static void Info(string format, params object[] args) { WriteEvent("INFO", format, args); }
    public static void Warn(string str) { WriteEvent("WARN", str); }
    public static void Warn(string format, params object[] args) { WriteEvent("WARN", format, args); }
    public static void Error(string str) { WriteEvent("ERROR", str); }
    public static void Error(string format, params object[] args) { WriteEvent("ERROR", format, args); }
    /// <summary>
    /// WriteEvent turns the CRLF between the text and the exception details into a tab-indented
    /// continuation.
    /// </summary>
    public static void Exception(string str, Exception ex) { WriteEvent("EXCEPTION", str + "\r\n" + ExceptionFormatter.SafeFormatExceptionInfo(ex)); }
    public static void ExceptionInContext(string className, Exception ex, [System.Runtime.CompilerServices.CallerMemberName] string methodName = "", [System.Runtime.CompilerServices.CallerLineNumber] int lineNumber = -1) { ExceptionInContext(className, "", ex, methodName, lineNumber); }
    public static void ExceptionInContext(string className, string additionalContext, Exception ex, [System.Runtime.CompilerServices.CallerMemberName] string methodName = "", [System.Runtime.CompilerServices.CallerLineNumber] int lineNumber = -1) { Exception($"{className}.{methodName}({lineNumber})" + additionalContext, ex); }
    public static void Exception(Exception ex) { WriteEvent("EXCEPTION", ExceptionFormatter.SafeFormatExceptionInfo(ex)); }

    [System.Diagnostics.Conditional("DEBUG")]
    public static void DebugTraceEntry()
    {
        try
        {
            // Frame 1 is the method that called DebugTraceEntry.
            System.Diagnostics.StackFrame frame = new System.Diagnostics.StackFrame(1);
            System.Reflection.MethodBase method = frame.GetMethod();
            if (method == null) return;
        }
        catch
        {
        }
    }

    [System.Diagnostics.Conditional("DEBUG")]
    public static void DebugTraceEntry(params object[] args)
    {
        try
        {
            System.Diagnostics.StackFrame frame = new System.Diagnostics.StackFrame(1);
            System.Reflection.MethodBase method = frame.GetMethod();
            if (method != null)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append("Entry [" + method.DeclaringType.Name + "." + method.Name + "] (");
                if (args != null && args.Length > 0)
                {
                    for (int i = 0; i < args.Length; i++)
                    {
                        // Adds one "$," per argument and then drops the last comma, so two
                        // arguments give "Entry [Type.Method] ($,$)".
                        sb.Append("$,");
                    }
                    sb.Remove(sb.Length - 1, 1);
                }
                sb.Append(")");
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// These mirror Info, Warn, Error and Exception, but any call to them compiled without DEBUG is
    /// removed.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    public static void DebugInfo(string str) { WriteEvent("INFO", str); }
    [System.Diagnostics.Conditional("DEBUG")]
    public static void DebugInfo(string format, params object[] args) { WriteEvent("INFO", format, args); }
    [System.Diagnostics.Conditional("DEBUG")]
    public static void DebugWarn(string str) { WriteEvent("WARN", str); }
    [System.Diagnostics.Conditional("DEBUG")]
    public static void DebugWarn(string format, params object[] args) { WriteEvent("WARN", format, args); }
    [System.Diagnostics.Conditional("DEBUG")]
    public static void DebugError(string str) { WriteEvent("ERROR", str); }
    [System.Diagnostics.Conditional("DEBUG")]
    public static void DebugError(string format, params object[] args) { WriteEvent("ERROR", format, args); }
    [System.Diagnostics.Conditional("DEBUG")]
    public static void DebugException(string str, Exception ex) { WriteEvent("EXCEPTION", str + "\r\n" + ExceptionFormatter.SafeFormatExceptionInfo(ex)); }
    [System.Diagnostics.Conditional("DEBUG")]
    public static void DebugException(Exception ex) { WriteEvent("EXCEPTION", ExceptionFormatter.SafeFormatExceptionInfo(ex)); }
}
