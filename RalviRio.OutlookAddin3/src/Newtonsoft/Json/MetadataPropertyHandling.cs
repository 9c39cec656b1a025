/*
 * Chooses how metadata properties are read: default, read ahead, or ignored entirely.
 */
using System.Runtime.InteropServices;

namespace Newtonsoft.Json
{
  [ComVisible(false)]
  public enum MetadataPropertyHandling
  {
    Default,
    ReadAhead,
    Ignore
  }
}
