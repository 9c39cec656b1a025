/*
 * How directories are walked: recursively, non-recursively, or matching files shallowly or deeply.
 */
using System.Runtime.InteropServices;

namespace Rebex.IO
{
  [ComVisible(false)]
  public enum TraversalMode
  {
    Recursive,
    NonRecursive,
    MatchFilesShallow,
    MatchFilesDeep,
  }
}
