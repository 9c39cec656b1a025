/*
 * Flag rights on a folder; Full is 0xFF and covers Read, Write and Delete.
 */
using System;

namespace RalviRio.Common.Types
{
  [Flags]
  public enum FolderAccess
  {
    None = 0x0,
    Read = 0x1,
    Write = 0x2,
    Delete = 0x4,
    Full = 0xFF
  }
}
