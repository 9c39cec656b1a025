/*
 * Delegate invoked with an object and its StreamingContext at a serialization step.
 */
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Newtonsoft.Json.Serialization
{
  [ComVisible(false)]
  public delegate void SerializationCallback(object o, StreamingContext context);
}
