/*
 * Collects debug log lines as UTF-8 in memory so they can later be measured or copied to another
 * stream. All access goes through one lock.
 */
using RalviRio.Core;
using System;
using System.IO;
using System.Text;

internal sealed class MemoryDebugOutput : DebugOutputBase, IDisposable
{
    public MemoryDebugOutput()
    {
        _stream = new MSMemoryStream();
        _writer = new StreamWriter(_stream, Encoding.UTF8);
    }

    public void Dispose()
    {
        lock (_syncObj)
        {
            _writer = null;
            DisposeHelper.DisposeAndNull(ref _stream);
        }
    }

    public override void WriteLine(string line)
    {
        lock (_syncObj)
        {
            _writer.WriteLine(line);
        }
    }

    public void CopyTo(Stream toStream)
    {
        lock (_syncObj)
        {
            // Flushing first pushes buffered text into the stream, and Length flushes for the same
            // reason. Copying then starts from the beginning, so each call copies the whole log.
            _writer.Flush();
            _stream.Seek(0, SeekOrigin.Begin);
            StreamUtil.CopyToEnd(_stream, toStream);
        }
    }

    public long Length
    {
        get
        {
            lock (_syncObj)
            {
                _writer.Flush();
                return _stream.Length;
            }
        }
    }

    MSMemoryStream _stream;
    StreamWriter _writer;

    object _syncObj = new object();
}
