/*
 * Enumerates the kinds of serialization contract, with None as the zero default.
 */
namespace Newtonsoft.Json.Serialization
{
  internal enum JsonContractType
  {
    None,
    Object,
    Array,
    Primitive,
    String,
    Dictionary,
    Dynamic,
    Serializable,
    Linq,
  }
}
