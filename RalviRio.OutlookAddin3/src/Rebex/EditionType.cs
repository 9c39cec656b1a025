/*
 * Edition kinds with explicit values, where Full is the zero default.
 */
namespace Rebex
{
  internal enum EditionType
  {
    Full = 0,
    Trial = 1,
    NuGet = 2,
  }
}
