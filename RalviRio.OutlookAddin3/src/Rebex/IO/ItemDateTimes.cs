/*
 * Timestamp selection flags, where All (7) combines CreationTime (1), LastWriteTime (2) and
 * LastAccessTime (4).
 */
using System;
using System.Runtime.InteropServices;

namespace Rebex.IO
{
  [ComVisible(false)]
  [Flags]
  public enum ItemDateTimes
  {
    None = 0,
    CreationTime = 1,
    LastWriteTime = 2,
    LastAccessTime = 4,
    All = LastAccessTime | LastWriteTime | CreationTime, // 0x00000007
  }
}
