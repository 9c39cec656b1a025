/*
 * Chooses whether a reference loop raises an error, is skipped, or is serialized.
 */
using System.Runtime.InteropServices;

namespace Newtonsoft.Json
{
  [ComVisible(false)]
  public enum ReferenceLoopHandling
  {
    Error,
    Ignore,
    Serialize
  }
}
