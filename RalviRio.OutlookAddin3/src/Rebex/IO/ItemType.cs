/*
 * Item kind: file (the zero default), directory, device or offline.
 */
namespace Rebex.IO
{
  internal enum ItemType
  {
    File,
    Directory,
    Device,
    Offline,
  }
}
