/*
 * Symbolic or hard link, with Symbolic as the zero default.
 */
using System.Runtime.InteropServices;

namespace Rebex.IO
{
  [ComVisible(false)]
  public enum LinkType
  {
    Symbolic,
    Hard,
  }
}
