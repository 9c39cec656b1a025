/*
 * Time comparison precision with explicit gaps: None 0, Seconds 1, TwoSeconds 2 and Days 5.
 */
using System.Runtime.InteropServices;

namespace Rebex
{
  [ComVisible(false)]
  public enum TimeComparisonGranularity
  {
    None,
    Seconds,
    TwoSeconds = 2,
    Days = 5,
  }
}
