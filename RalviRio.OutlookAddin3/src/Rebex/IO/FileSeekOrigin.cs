/*
 * Reference point for Seek offsets: the start, the current position or the end.
 */
namespace Rebex.IO
{
  internal enum FileSeekOrigin
  {
    Begin,
    Current,
    End,
  }
}
