/*
 * Writes debug log lines to a single file, which is created or truncated at construction. It also
 * provides the header that the other file sinks write first.
 */
using System;
using System.IO;
using System.Text;
using RalviRio.Core;

internal sealed class FileDebugOutput : DebugOutputBase
{
    public FileDebugOutput(string path)
    {
        // Other processes may open the file for reading while it is being written.
        var fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);

        try
        {
            _writer = new StreamWriter(fileStream, Encoding.UTF8);
            WriteHeader(_writer);
        }
        catch
        {
            // On failure the stream is closed and the exception is swallowed, so the object is
            // still constructed.
            DisposeHelper.DisposeAndNull(ref fileStream);
        }
    }

    public void Close()
    {
        lock (this)
        {
            DisposeHelper.DisposeAndNull(ref _writer);
        }
    }

    public override void WriteLine(string line)
    {
        lock (this)
        {
            if (_writer == null)
                return;

            _writer.WriteLine(line);
        }
    }

    public static void WriteHeader(TextWriter writer)
    {
        var logHeaderTextWriter = new StringWriter();
        ExceptionReport.WriteEnvironmentInfo(logHeaderTextWriter);

        // The header is a version marker line followed by each environment info line, trimmed and
        // indented with a tab.
        writer.WriteLine("$RalviRioDebugLog/2.0");

        using (var header = new StringReader(logHeaderTextWriter.ToString()))
        {
            string currLine;
            while ((currLine = header.ReadLine()) != null)
            {
                writer.WriteLine("\t" + currLine.Trim());
            }
        }
    }

    StreamWriter _writer;
}
