/*
 * Declares generic get and set of a string-keyed property on an arbitrary object.
 */
namespace Rebex.IO.FileSystem.Internal
{
  internal interface IExtendedPropertyAccessor
  {
    T GetPropertyValue<T>(object obj, string key);

    void SetPropertyValue<T>(object obj, string key, T value);
  }
}
