/*
 * Ways to open or create a file, numbered from 1 so that zero names no mode.
 */
namespace Rebex.IO
{
  internal enum FileOpenMode
  {
    CreateNew = 1,
    CreateOrTruncate = 2,
    OpenExisting = 3,
    OpenOrCreate = 4,
    Truncate = 5,
  }
}
