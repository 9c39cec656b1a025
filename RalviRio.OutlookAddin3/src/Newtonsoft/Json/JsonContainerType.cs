/*
 * Names the JSON container kinds: object, array, constructor, or none at all.
 */
namespace Newtonsoft.Json
{
  internal enum JsonContainerType
  {
    None,
    Object,
    Array,
    Constructor
  }
}
