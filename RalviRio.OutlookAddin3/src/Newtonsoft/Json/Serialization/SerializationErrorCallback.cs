/*
 * Delegate invoked with an object, its StreamingContext and an ErrorContext when a serialization
 * error is handled.
 */
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Newtonsoft.Json.Serialization
{
  [ComVisible(false)]
  public delegate void SerializationErrorCallback(object o, StreamingContext context, ErrorContext errorContext);
}
