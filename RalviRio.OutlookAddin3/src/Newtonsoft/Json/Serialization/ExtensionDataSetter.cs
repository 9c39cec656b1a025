/*
 * Delegate that stores one key and its value as extension data on an object.
 */
using System.Runtime.InteropServices;

namespace Newtonsoft.Json.Serialization
{
  [ComVisible(false)]
  public delegate void ExtensionDataSetter(object o, string key, object value);
}
