using System;

namespace RalviRio.Common.Types
{
	/// <summary>
	/// Calendar arithmetic in DateInterval units.
	/// </summary>
	internal static class DateIntervalMath
	{
		/// <summary>
		/// Adds count intervals (negative to go back) to date. Months and years follow the calendar,
		/// so 31 January plus one month is the last day of February. Throws
		/// ArgumentOutOfRangeException when the result falls outside the DateTime range.
		/// </summary>
		public static DateTime DateAdd(DateInterval interval, int count, DateTime date)
		{
			switch (interval)
			{
				case DateInterval.Day:
					return date.AddDays(count);
				case DateInterval.Week:
					return date.AddDays(7.0 * count);
				case DateInterval.Month:
					return date.AddMonths(count);
				case DateInterval.Year:
					return date.AddYears(count);
				default:
					throw new ArgumentOutOfRangeException("interval", interval, "No interval to add.");
			}
		}
	}
}
