/*
 * Writes a debug log to a uniquely named file in the temporary directory, whose path callers can
 * read while the object lives. Dispose closes the file and deletes it.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using RalviRio.Core;

internal sealed class TempFileDebugOutput : DebugOutputBase, IDisposable
{
    public TempFileDebugOutput()
    {
        string dir = MSTemp.GetTempFileDirectory();
        var entryAssembly = Assembly.GetEntryAssembly();
        string appName = Path.GetFileNameWithoutExtension(entryAssembly.GetModules()[0].FullyQualifiedName);
        // The process-wide counter is incremented atomically and keeps names apart when two
        // instances open in the same second, giving -N1, -N2 and so on.
        string fileName = appName + "-" + DateTime.Now.ToString("yyyyMMdd-HHmmss", CultureInfo.InvariantCulture) + "-P" + Process.GetCurrentProcess().Id.ToString() + "-N" + Interlocked.Increment(ref counter).ToString() + ".log";

        physicalPath = Path.Combine(dir, fileName);

        writer = new StreamWriter(physicalPath, false, Encoding.UTF8);
        FileDebugOutput.WriteHeader(writer);
    }

    /// <summary>
    /// Close leaves the file on disk, so it can still be read through PhysicalPath; later WriteLine
    /// calls do nothing.
    /// </summary>
    public void Close()
    {
        lock (this)
        {
            DisposeHelper.DisposeAndNull(ref writer);
        }
    }

    public void Dispose()
    {
        Close();

        try
        {
            // Delete failures are ignored, so this step never makes Dispose throw.
            File.Delete(physicalPath);
        }
        catch
        {
        }

        _isDisposed = true;
    }

    public string PhysicalPath
    {
        get
        {
            if (_isDisposed)
            {
                throw new ObjectDisposedException("DebugLogTempFileOutput");
            }

            return physicalPath;
        }
    }

    public override void WriteLine(string line)
    {
        lock (this)
        {
            if (writer == null)
                return;

            writer.WriteLine(line);
        }
    }

    bool _isDisposed;

    string physicalPath;

    StreamWriter writer;

    static long counter;
}
