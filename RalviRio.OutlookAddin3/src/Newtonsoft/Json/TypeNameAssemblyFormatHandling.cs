/*
 * Chooses simple or full assembly names when type names are written out.
 */
using System.Runtime.InteropServices;

namespace Newtonsoft.Json
{
  [ComVisible(false)]
  public enum TypeNameAssemblyFormatHandling
  {
    Simple,
    Full
  }
}
