/*
 * Flag options for default values; IgnoreAndPopulate is Ignore plus Populate, value 3.
 */
using System;
using System.Runtime.InteropServices;

namespace Newtonsoft.Json
{
  [ComVisible(false)]
  [Flags]
  public enum DefaultValueHandling
  {
    Include = 0,
    Ignore = 1,
    Populate = 2,
    IgnoreAndPopulate = Populate | Ignore
  }
}
