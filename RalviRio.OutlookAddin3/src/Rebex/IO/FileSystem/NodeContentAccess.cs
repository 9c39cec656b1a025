/*
 * Content access flags where ReadWrite (3) equals Read (1) combined with Write (2).
 */
using System;
using System.Runtime.InteropServices;

namespace Rebex.IO.FileSystem
{
  [ComVisible(false)]
  [Flags]
  public enum NodeContentAccess
  {
    Read = 1,
    Write = 2,
    ReadWrite = 3,
  }
}
