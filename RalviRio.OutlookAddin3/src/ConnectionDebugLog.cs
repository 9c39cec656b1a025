/*
 * Copies raw connection traffic from the ILogWriter callbacks into one log file per instance. The
 * constructor opens the file, and every write path checks for a null stream. If the open fails,
 * the logger does nothing rather than throw. Callers can also append bytes or lines themselves and
 * must call Dispose to close the file.
 */
using Microsoft.Win32;
using RalviRio.Core;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;

internal sealed class ConnectionDebugLog : Rebex.ILogWriter, IDisposable
{
    public static volatile bool Enabled = false;
    private static volatile string __OverrideDirectory = null;
    public static string GetDirectory()
    {
        // When the override is set it replaces the whole path; otherwise the path is
        // CommonApplicationData\RalviRio\Debug Log\Connection. A new override applies only to
        // loggers constructed after it is set.
        return __OverrideDirectory ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "RalviRio" + "\\" + "Debug Log" + "\\" + "Connection");
    }

    public static void SetOverrideDirectory(string directory)
    {
        __OverrideDirectory = directory;
    }

    public static Rebex.LogLevel DefaultLogLevel = Rebex.LogLevel.Debug;

    private Rebex.LogLevel _logLevel = ConnectionDebugLog.DefaultLogLevel;
    /// <summary>
    /// Shared by all instances and incremented with Interlocked, so two loggers created in one
    /// process on the same day still get different file names.
    /// </summary>
    private static long Sequence = 0;
    private static readonly byte[] crlf = new byte[] {13, 10};

    private FileStream stream;

    public ConnectionDebugLog()
    {
        try
        {
            string logDirectory = GetDirectory();
            Directory.CreateDirectory(logDirectory);
            String filenamePrefix = Path.GetFileNameWithoutExtension(MSEnv.AppFileName);
            // Example: prefix app, process 4120 and the third construction give
            // app-yyyyMMdd-P4120-3.log, with the current local date in place of the pattern.
            string filename = filenamePrefix + "-" + DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "-" + "P" + Process.GetCurrentProcess().Id.ToString() + "-" + Interlocked.Increment(ref ConnectionDebugLog.Sequence).ToString() + ".log";
            string filePath = Path.Combine(logDirectory, filename);
            // FileMode.Create truncates any existing file with the same name. FileShare.Read lets
            // other readers open the file while it is being written.
            stream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.Read);
        }
        catch (Exception ex) { DebugLog.Exception("ConnectionDebugLog.ctor", ex); }
    }

    public void Dispose()
    {
        DisposeHelper.DisposeAndNull(ref stream);
    }

    Rebex.LogLevel Rebex.ILogWriter.Level
    {
        get
        {
            return (this._logLevel);
        }
        set
        {
            if (this._logLevel != value)
            {
                this._logLevel = value;
            }
        }
    }

    void Rebex.ILogWriter.Write(Rebex.LogLevel level, Type objectType, int objectId, string area, string message)
    {
    }

    void Rebex.ILogWriter.Write(Rebex.LogLevel level, Type objectType, int objectId, string area, string message, byte[] buffer, int offset, int length)
    {
        // Only the Info, Command and Response areas are kept, compared ordinally and
        // case-sensitively. Only the raw bytes are written, with no level, time or area added.
        if (area != "Info" && area != "Command" && area != "Response") return;
        if (this.stream == null) return;
        if (buffer != null && length > 0)
        {
            this.stream.Write(buffer, offset, length);
        }
    }
    public void Write(byte[] buffer, int offset, int length)
    {
        if (this.stream == null) return;
        this.stream.Write(buffer, offset, length);
    }
    public void WriteCRLF()
    {
        if (this.stream == null) return;
        this.stream.Write(crlf, 0, 2);
    }
    public void WriteLine(string line)
    {
        // UTF8.GetBytes adds no byte-order mark, so "OK" becomes 4 bytes: two for the text and two
        // for CRLF.
        byte[] buffer = System.Text.Encoding.UTF8.GetBytes(line + "\r\n");
        Write(buffer, 0, buffer.Length);
    }
    public Stream GetStream()
    {
        if (this.stream != null) return this.stream;
        // Stream.Null discards whatever is written to it, so callers need no null check when the
        // file failed to open.
        return Stream.Null;
    }
}
