/*
 * Selects whether date-like strings parse as DateTime, DateTimeOffset, or stay strings.
 */
using System.Runtime.InteropServices;

namespace Newtonsoft.Json
{
  [ComVisible(false)]
  public enum DateParseHandling
  {
    None,
    DateTime,
    DateTimeOffset
  }
}
