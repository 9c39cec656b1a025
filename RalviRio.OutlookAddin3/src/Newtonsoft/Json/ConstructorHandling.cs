/*
 * Chooses whether deserialization may use a non-public default constructor.
 */
using System.Runtime.InteropServices;

namespace Newtonsoft.Json
{
  [ComVisible(false)]
  public enum ConstructorHandling
  {
    Default,
    AllowNonPublicDefaultConstructor
  }
}
