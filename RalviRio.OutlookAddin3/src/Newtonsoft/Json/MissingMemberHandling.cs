/*
 * Chooses whether JSON members without a matching target member are ignored or error.
 */
using System.Runtime.InteropServices;

namespace Newtonsoft.Json
{
  [ComVisible(false)]
  public enum MissingMemberHandling
  {
    Ignore = 0,
    Error = 1
  }
}
