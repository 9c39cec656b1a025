/*
 * Flags for when type names are written; All is 3, while Auto is 4 and stands apart.
 */
using System;
using System.Runtime.InteropServices;

namespace Newtonsoft.Json
{
  [Flags]
  [ComVisible(false)]
  public enum TypeNameHandling
  {
    None = 0,
    Objects = 1,
    Arrays = 2,
    All = Arrays | Objects,
    Auto = 4
  }
}
