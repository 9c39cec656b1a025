/*
 * Selects compact output or indented output when writing JSON text.
 */
using System.Runtime.InteropServices;

namespace Newtonsoft.Json
{
  [ComVisible(false)]
  public enum Formatting
  {
    None,
    Indented
  }
}
