/*
 * Flags for preserving references to objects, arrays or both; All is Objects plus Arrays, value 3.
 */
using System;
using System.Runtime.InteropServices;

namespace Newtonsoft.Json
{
  [Flags]
  [ComVisible(false)]
  public enum PreserveReferencesHandling
  {
    None = 0,
    Objects = 1,
    Arrays = 2,
    All = Arrays | Objects
  }
}
