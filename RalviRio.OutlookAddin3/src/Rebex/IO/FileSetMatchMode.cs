/*
 * How an item matches a file set: as a file, as a directory, or as a directory to traverse.
 */
using System.Runtime.InteropServices;

namespace Rebex.IO
{
  [ComVisible(false)]
  public enum FileSetMatchMode
  {
    MatchFile = 1,
    MatchDirectory = 2,
    TraverseDirectory = 3,
  }
}
