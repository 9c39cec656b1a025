/*
 * Reports the current line and position, valid only when HasLineInfo returns true.
 */
using System.Runtime.InteropServices;

namespace Newtonsoft.Json
{
  [ComVisible(false)]
  public interface IJsonLineInfo
  {
    bool HasLineInfo();

    int LineNumber { get; }

    int LinePosition { get; }
  }
}
