/*
 * Chooses whether deserialization reuses existing objects, replaces them, or decides
 * automatically.
 */
using System.Runtime.InteropServices;

namespace Newtonsoft.Json
{
  [ComVisible(false)]
  public enum ObjectCreationHandling
  {
    Auto,
    Reuse,
    Replace
  }
}
