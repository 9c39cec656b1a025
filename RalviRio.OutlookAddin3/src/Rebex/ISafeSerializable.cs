/*
 * Serializes to and from a SafeSerializer and also receives deserialization callbacks.
 */
using System.Runtime.Serialization;

namespace Rebex
{
  internal interface ISafeSerializable : IDeserializationCallback
  {
    void Serialize(SafeSerializer info);

    void Deserialize(SafeSerializer info);
  }
}
