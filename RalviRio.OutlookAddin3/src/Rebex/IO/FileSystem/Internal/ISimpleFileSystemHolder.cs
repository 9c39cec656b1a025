/*
 * Exposes an ISimpleFileSystem through one read-only property.
 */
namespace Rebex.IO.FileSystem.Internal
{
  internal interface ISimpleFileSystemHolder
  {
    ISimpleFileSystem SimpleFileSystem { get; }
  }
}
