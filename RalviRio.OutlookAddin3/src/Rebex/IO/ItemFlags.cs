/*
 * Item attribute flags, where All is 0x627, the OR of ReadOnly 1, Hidden 2, System 4, Archive
 * 0x20, SparseFile 0x200 and ReparsePoint 0x400.
 */
using System;

namespace Rebex.IO
{
  [Flags]
  internal enum ItemFlags
  {
    ReadOnly = 1,
    Hidden = 2,
    System = 4,
    Archive = 32, // 0x00000020
    SparseFile = 512, // 0x00000200
    ReparsePoint = 1024, // 0x00000400
    All = ReparsePoint | SparseFile | Archive | System | Hidden | ReadOnly, // 0x00000627
  }
}
