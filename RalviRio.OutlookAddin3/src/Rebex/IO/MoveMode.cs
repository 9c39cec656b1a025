/*
 * Whether a move covers all items or only files, with All as the zero default.
 */
using System.Runtime.InteropServices;

namespace Rebex.IO
{
  [ComVisible(false)]
  public enum MoveMode
  {
    All,
    FilesOnly,
  }
}
