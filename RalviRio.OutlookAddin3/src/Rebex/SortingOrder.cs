/*
 * Sort direction, with Ascending as the zero default.
 */
using System.Runtime.InteropServices;

namespace Rebex
{
  [ComVisible(false)]
  public enum SortingOrder
  {
    Ascending,
    Descending,
  }
}
