/*
 * Flag choosing whether null values are ignored or merged into the target.
 */
using System;
using System.Runtime.InteropServices;

namespace Newtonsoft.Json.Linq
{
  [Flags]
  [ComVisible(false)]
  public enum MergeNullValueHandling
  {
    Ignore = 0,
    Merge = 1
  }
}
