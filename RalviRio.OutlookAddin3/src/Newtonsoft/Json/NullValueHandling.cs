/*
 * Chooses whether null values are included in output or left out of it.
 */
using System.Runtime.InteropServices;

namespace Newtonsoft.Json
{
  [ComVisible(false)]
  public enum NullValueHandling
  {
    Include,
    Ignore
  }
}
