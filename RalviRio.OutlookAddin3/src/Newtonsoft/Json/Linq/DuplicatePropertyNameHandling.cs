/*
 * Chooses whether a repeated property name replaces the earlier one, is ignored, or errors.
 */
using System.Runtime.InteropServices;

namespace Newtonsoft.Json.Linq
{
  [ComVisible(false)]
  public enum DuplicatePropertyNameHandling
  {
    Replace = 0,
    Ignore = 1,
    Error = 2,
  }
}
