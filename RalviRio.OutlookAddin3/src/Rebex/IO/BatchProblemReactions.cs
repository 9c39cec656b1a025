using System;

namespace Rebex.IO
{
  [Flags]
  internal enum BatchProblemReactions
  {
    Skip = 1,
    Append = 2,
    Overwrite = 4,
    OverwriteIfOlder = 8,
    OverwriteIfDifferentSize = 16, // 0x00000010
    Rename = 32, // 0x00000020
    Retry = 64, // 0x00000040
    FollowLink = 128, // 0x00000080
    Cancel = 256, // 0x00000100
    Resume = 512, // 0x00000200
    OverwriteIfDifferentChecksum = 1024, // 0x00000400
    Fail = 32768, // 0x00008000
    /// <summary>
    /// Combinations: SkipRename 33 = 1 + 32, SkipRetryFollowLink 193 = 1 + 64 + 128.
    /// </summary>
    SkipRename = 33, // 0x00000021
    SkipRetry = 65, // 0x00000041
    SkipRetryRename = 97, // 0x00000061
    SkipRetryFollowLink = 193, // 0x000000C1
    /// <summary>
    /// 4 + 8 + 16 + 1024, every overwrite variant together.
    /// </summary>
    AllOverwrites = 1052, // 0x0000041C
  }
}
