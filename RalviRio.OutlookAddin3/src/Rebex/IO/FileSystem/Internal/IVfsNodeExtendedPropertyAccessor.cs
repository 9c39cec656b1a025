/*
 * Adds a node-specific SetPropertyValue overload that returns an IVfsNode instead of void.
 */
namespace Rebex.IO.FileSystem.Internal
{
  internal interface IVfsNodeExtendedPropertyAccessor :
    IExtendedPropertyAccessor
  {
    IVfsNode SetPropertyValue<T>(IVfsNode node, string key, T value);
  }
}
