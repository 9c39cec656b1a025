/*
 * Property by which file system items are compared, with Name as the zero default.
 */
using System.Runtime.InteropServices;

namespace Rebex.IO
{
  [ComVisible(false)]
  public enum FileSystemItemComparerType
  {
    Name,
    Length,
    CreationTime,
    LastWriteTime,
    LastAccessTime,
    FileType,
  }
}
