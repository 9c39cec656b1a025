/*
 * Flush options where FinalBlock (3) and FlushAll (5) both include the FlushBlock bit (1).
 */
using System;

namespace Rebex.IO.Compression
{
  [Flags]
  internal enum BlockFlag
  {
    None = 0,
    FlushBlock = 1,
    FinalBlock = 3, // 0x00000003
    FlushAll = 5, // 0x00000005
  }
}
