/*
 * Declares a trace sink that exposes a TraceLevel filter and receives a level, a message and an
 * exception for each entry.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Newtonsoft.Json.Serialization
{
  [ComVisible(false)]
  public interface ITraceWriter
  {
    TraceLevel LevelFilter { get; }

    void Trace(TraceLevel level, string message, Exception ex);
  }
}
