/*
 * Selects how special floating-point values are written: string, symbol or default value.
 */
using System.Runtime.InteropServices;

namespace Newtonsoft.Json
{
  [ComVisible(false)]
  public enum FloatFormatHandling
  {
    String,
    Symbol,
    DefaultValue
  }
}
