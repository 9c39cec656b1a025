/*
 * Selects whether JSON floating-point numbers are read as double or decimal.
 */
using System.Runtime.InteropServices;

namespace Newtonsoft.Json
{
  [ComVisible(false)]
  public enum FloatParseHandling
  {
    Double,
    Decimal
  }
}
