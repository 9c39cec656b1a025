/*
 * Whether a file system is read-only or read-write, where zero names neither.
 */
using System.Runtime.InteropServices;

namespace Rebex.IO.FileSystem
{
  [ComVisible(false)]
  public enum FileSystemType
  {
    ReadOnly = 1,
    ReadWrite = 2,
  }
}
