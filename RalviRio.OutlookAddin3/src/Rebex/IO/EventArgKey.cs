namespace Rebex.IO
{
  /// <summary>
  /// Keys run 1 to 27 without gaps; no member is 0, so a new key takes 28.
  /// </summary>
  internal enum EventArgKey
  {
    Action = 1,
    State = 2,
    Item = 3,
    Path = 4,
    CurrentFileBytesTotal = 5,
    CurrentFileBytesTransferred = 6,
    FilesTotal = 7,
    FilesProcessed = 8,
    FilesTransferred = 9,
    BytesTotal = 10, // 0x0000000A
    BytesTransferred = 11, // 0x0000000B
    BytesSinceLastEvent = 12, // 0x0000000C
    BytesPerSecond = 13, // 0x0000000D
    UserState = 14, // 0x0000000E
    Exception = 15, // 0x0000000F
    ProblemType = 16, // 0x00000010
    LocalItem = 17, // 0x00000011
    RemoteItem = 18, // 0x00000012
    LocalPath = 19, // 0x00000013
    RemotePath = 20, // 0x00000014
    DefaultReaction = 21, // 0x00000015
    PossibleReactions = 22, // 0x00000016
    InvalidNameChars = 23, // 0x00000017
    ProgressPercentage = 24, // 0x00000018
    NewName = 25, // 0x00000019
    OverwriteCondition = 26, // 0x0000001A
    ChecksumType = 27, // 0x0000001B
  }
}
