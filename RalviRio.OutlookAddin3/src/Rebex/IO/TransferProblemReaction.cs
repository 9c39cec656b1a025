/*
 * Reactions to a transfer problem as single-bit flags from Cancel (1) to FollowLink (128). Several
 * reactions therefore combine in one value; for example, Skip | Retry is 4 + 8 = 12.
 */
using System;
using System.Runtime.InteropServices;

namespace Rebex.IO
{
  [ComVisible(false)]
  [Flags]
  public enum TransferProblemReaction
  {
    Cancel = 1,
    Fail = 2,
    Skip = 4,
    Retry = 8,
    Overwrite = 16, // 0x00000010
    Rename = 32, // 0x00000020
    Resume = 64, // 0x00000040
    FollowLink = 128, // 0x00000080
  }
}
