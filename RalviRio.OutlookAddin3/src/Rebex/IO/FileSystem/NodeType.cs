/*
 * Node type flags starting at 2, with None as zero and All as -1, which sets every bit.
 */
using System;
using System.Runtime.InteropServices;

namespace Rebex.IO.FileSystem
{
  [ComVisible(false)]
  [Flags]
  public enum NodeType
  {
    None = 0,
    File = 2,
    Directory = 4,
    Link = 8,
    All = -1, // 0xFFFFFFFF
  }
}
