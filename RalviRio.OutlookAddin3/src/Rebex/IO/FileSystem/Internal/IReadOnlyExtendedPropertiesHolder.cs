/*
 * Exposes a read-only extended property bag through one property.
 */
namespace Rebex.IO.FileSystem.Internal
{
  internal interface IReadOnlyExtendedPropertiesHolder
  {
    IReadOnlyExtendedProperties ExtendedProperties { get; }
  }
}
