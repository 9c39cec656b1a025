/*
 * Delegate that yields an object's extension data as a sequence of key-value pairs.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Newtonsoft.Json.Serialization
{
  [ComVisible(false)]
  public delegate IEnumerable<KeyValuePair<object, object>> ExtensionDataGetter(object o);
}
