/*
 * Yes or no answer with Unknown as a third value, where No is the zero default.
 */
namespace Rebex
{
  internal enum ThreeState
  {
    No,
    Yes,
    Unknown,
  }
}
