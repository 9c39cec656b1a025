/*
 * Access flags where ReadWrite (3) is Read (1) combined with Write (2).
 */
using System;

namespace Rebex.IO
{
  [Flags]
  internal enum FileAccessMode
  {
    Read = 1,
    Write = 2,
    ReadWrite = 3,
  }
}
