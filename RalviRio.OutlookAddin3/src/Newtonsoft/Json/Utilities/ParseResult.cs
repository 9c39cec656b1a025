/*
 * Outcome of a parse attempt, with None as the zero default and Success, Overflow and Invalid
 * after it.
 */
namespace Newtonsoft.Json.Utilities
{
  internal enum ParseResult
  {
    None,
    Success,
    Overflow,
    Invalid,
  }
}
