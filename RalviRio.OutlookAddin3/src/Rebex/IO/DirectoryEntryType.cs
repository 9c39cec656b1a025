/*
 * Kinds of directory entry (storage, stream, lock bytes, property or root), with Empty as zero.
 */
namespace Rebex.IO
{
  internal enum DirectoryEntryType
  {
    Empty = 0,
    Storage = 1,
    Stream = 2,
    LockBytes = 3,
    Property = 4,
    Root = 5,
  }
}
