/*
 * Hands out one cached delegate that reads the current UTC time.
 */
using System;

namespace Rebex.Net.Tls13.Utils
{
  internal class DateTimeTools
  {
    private static readonly Func<DateTime> _getUtcDateTimeFunc = () => DateTime.UtcNow;

    public static Func<DateTime> UtcNowFunc()
    {
      return _getUtcDateTimeFunc;
    }
  }
}
