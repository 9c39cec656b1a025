using System.Runtime.InteropServices;

namespace Rebex
{
  /// <summary>
  /// Levels are ordered by value; Off is int.MaxValue, above every other level.
  /// </summary>
  [ComVisible(false)]
  public enum LogLevel
  {
    Verbose = 10, // 0x0000000A
    Debug = 20, // 0x00000014
    Info = 30, // 0x0000001E
    Error = 40, // 0x00000028
    Off = 2147483647, // 0x7FFFFFFF
  }
}
