/*
 * Stages of retrieving a hierarchy or a single directory, each with a retrieving value and a
 * retrieved value.
 */
using System.Runtime.InteropServices;

namespace Rebex.IO
{
  [ComVisible(false)]
  public enum TraversingState
  {
    HierarchyRetrieving = 1,
    HierarchyRetrieved = 2,
    DirectoryRetrieving = 3,
    DirectoryRetrieved = 4,
  }
}
