/*
 * Represents a daily time window with an inclusive start and an exclusive end, parsed from and
 * printed as "HH:MM-HH:MM". Contains tests the time of day of a DateTime. A start that is not
 * before the end is treated as a window that wraps past midnight.
 */
using System;
using System.Globalization;

internal sealed class TimeOfDayRange
{
    private TimeSpan _fromIncluding;
    private TimeSpan _toExcluding;

    public TimeOfDayRange(TimeSpan fromIncluding, TimeSpan toExcluding)
    {
        if (fromIncluding < TimeSpan.Zero)
        {
            throw new ArgumentOutOfRangeException(nameof(fromIncluding));
        }

        // The end may be exactly 24 hours so a window can run to the end of the day; only a
        // negative start or an end past 24 hours is rejected.
        if (toExcluding > TimeSpan.FromHours(24))
        {
            throw new ArgumentOutOfRangeException(nameof(toExcluding));
        }

        _fromIncluding = fromIncluding;
        _toExcluding = toExcluding;
    }

    public TimeSpan FromIncluding => _fromIncluding;

    public TimeSpan ToExcluding => _toExcluding;

    public override string ToString()
    {
        // Hours drops whole days, so a 24-hour end prints as "00", and WholeDay shows as
        // "00:00-00:00".
        return _fromIncluding.Hours.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0') + ":"
             + _fromIncluding.Minutes.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0') + "-"
             + _toExcluding.Hours.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0') + ":"
             + _toExcluding.Minutes.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0');
    }

    public static TimeOfDayRange Parse(string str)
    {
        /*
         * 0         1
         * 01234567890
         * HH:MM-HH:MM
         */
        if (str.Length != 11 || str[2] != ':' || str[5] != '-' || str[8] != ':')
        {
            throw new FormatException();
        }

        // Non-numeric fields throw FormatException from int.Parse. A negative start or an end past
        // 24 hours fails in the constructor instead.
        return new TimeOfDayRange(
            new TimeSpan(
                int.Parse(str.Substring(0, 2), CultureInfo.InvariantCulture),
                int.Parse(str.Substring(3, 2), CultureInfo.InvariantCulture),
                0),
            new TimeSpan(
                int.Parse(str.Substring(6, 2), CultureInfo.InvariantCulture),
                int.Parse(str.Substring(9, 2), CultureInfo.InvariantCulture),
                0)
        );
    }

    public bool Contains(DateTime nowLocal)
    {
        TimeSpan timeofday = nowLocal.TimeOfDay;

        if (_fromIncluding < _toExcluding)
        {
            return (timeofday >= _fromIncluding) && (timeofday < _toExcluding);
        }
        else
        {
            // Wrapping case: for 22:00-06:00, 23:00 and 05:00 match but 12:00 does not. Equal
            // bounds, such as 00:00-00:00, match every time.
            return (timeofday >= _fromIncluding) || (timeofday < _toExcluding);
        }
    }

    public static readonly TimeOfDayRange WholeDay = new TimeOfDayRange(TimeSpan.Zero, TimeSpan.FromHours(24));
}
