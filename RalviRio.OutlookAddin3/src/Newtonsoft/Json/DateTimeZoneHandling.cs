/*
 * Selects how a DateTime's zone is treated: local, UTC, unspecified or round-trip kind.
 */
using System.Runtime.InteropServices;

namespace Newtonsoft.Json
{
  [ComVisible(false)]
  public enum DateTimeZoneHandling
  {
    Local,
    Utc,
    Unspecified,
    RoundtripKind
  }
}
