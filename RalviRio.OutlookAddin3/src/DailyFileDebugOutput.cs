/*
 * Writes debug log lines to a file in a given directory and starts a new file when the local date
 * changes. Each file name joins the application name, the open time as yyyyMMdd-HHmmss and the
 * process id. Each new file begins with the header from FileDebugOutput. A failure while opening a
 * file switches the output off for the rest of its life.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using RalviRio.Core;

internal sealed class DailyFileDebugOutput : DebugOutputBase, IDisposable
{
    public DailyFileDebugOutput(string directory)
    {
        this.directory = directory;

        // Creates the directory and any missing parents up front, so a later file open fails only
        // for other reasons.
        Directory.CreateDirectory(this.directory);
    }

    public void Dispose()
    {
        if (currentWriter != null)
        {
            currentWriter.Dispose();
            currentWriter = null;
        }

        GC.SuppressFinalize(this);
    }

    public override void WriteLine(string line)
    {
        if (disabled)
        {
            return;
        }

        lock (this)
        {
            var todayDate = DateTime.Now.Date;

            // A writer from an earlier day is closed here so that the next step opens a fresh
            // file; for example, a write just after midnight rolls over.
            if (currentWriter != null && currentWriterDate != todayDate)
            {
                currentWriter.Dispose();
                currentWriter = null;
            }

            if (currentWriter == null)
            {
                // Service
                string appName;
                var assembly = Assembly.GetEntryAssembly();
                if (assembly != null)
                {
                    appName = Path.GetFileNameWithoutExtension(assembly.GetModules()[0].FullyQualifiedName);
                }
                else
                {
                    // Client
                    appName = Path.GetFileNameWithoutExtension(MSEnv.AppFileName);
                }

                string fileName = appName + "-" + DateTime.Now.ToString("yyyyMMdd-HHmmss", CultureInfo.InvariantCulture) + "-P" + Process.GetCurrentProcess().Id.ToString() + ".log";
                string path = Path.Combine(directory, fileName);

                try
                {
                    currentWriter = new StreamWriter(path, false, Encoding.UTF8);
                    currentWriter.AutoFlush = true;

                    FileDebugOutput.WriteHeader(currentWriter);
                    currentWriterDate = todayDate;
                }
                catch
                {
                    // Any failure to open the file or write its header sets this flag, and the
                    // early return then skips every later write with no retry.
                    disabled = true;
                    return;
                }
            }

            currentWriter.WriteLine(line);
        }
    }

    string directory;

    StreamWriter currentWriter;
    DateTime currentWriterDate;

    bool disabled;
}
