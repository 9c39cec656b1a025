/*
 * Delegate that creates an object from any number of arguments passed as a params array.
 */
using System.Runtime.InteropServices;

namespace Newtonsoft.Json.Serialization
{
  [ComVisible(false)]
  public delegate object ObjectConstructor<T>(params object[] args);
}
