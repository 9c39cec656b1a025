/*
 * Exposes an ILogWriter through a single read-only property.
 */
using System.Runtime.InteropServices;

namespace Rebex
{
  [ComVisible(false)]
  public interface ILogWriterProvider
  {
    ILogWriter LogWriter { get; }
  }
}
