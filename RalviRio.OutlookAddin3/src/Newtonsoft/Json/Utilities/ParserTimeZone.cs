/*
 * Time zone kind found while parsing, where the two local values record on which side of UTC the
 * offset lies.
 */
namespace Newtonsoft.Json.Utilities
{
  internal enum ParserTimeZone
  {
    Unspecified,
    Utc,
    LocalWestOfUtc,
    LocalEastOfUtc,
  }
}
