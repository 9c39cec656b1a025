/*
 * Whether an interval bound is included or excluded, with Include as zero.
 */
using System.Runtime.InteropServices;

namespace Rebex
{
  [ComVisible(false)]
  public enum IntervalBoundMode
  {
    Include,
    Exclude,
  }
}
