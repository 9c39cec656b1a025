using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace RalviRio.Common.Text
{
	/// <summary>
	/// Reads the date-time of Internet mail headers (RFC 5322 and its obsolete forms), for example
	/// "Tue, 1 Jul 2003 10:52:37 +0200" or "1 Jul 03 10:52 GMT (comment)".
	/// </summary>
	internal static class RfcDateParser
	{
		private static readonly Regex DatePattern = new Regex(
			@"^(?:[A-Za-z]{3,9}\s*,\s*)?(?<day>\d{1,2})\s+(?<month>[A-Za-z]{3})[A-Za-z]*\s+(?<year>\d{2,4})\s+(?<hour>\d{1,2}):(?<minute>\d{2})(?::(?<second>\d{2}))?(?:\.\d+)?\s*(?<zone>[+-]\d{4}|[A-Za-z]{1,5})?",
			RegexOptions.CultureInvariant);

		private static readonly string[] Months = { "jan", "feb", "mar", "apr", "may", "jun", "jul", "aug", "sep", "oct", "nov", "dec" };

		/// <summary>
		/// The time the text names, in UTC; throws FormatException when the text is no mail date.
		/// </summary>
		public static DateTime ParseUtc(string text)
		{
			if (text == null)
				throw new ArgumentNullException("text");
			Match match = DatePattern.Match(Regex.Replace(text, @"\([^)]*\)", " ").Trim());
			if (!match.Success)
				throw new FormatException("Not a mail date: " + text);

			int month = Array.IndexOf(Months, match.Groups["month"].Value.ToLowerInvariant()) + 1;
			if (month == 0)
				throw new FormatException("Unknown month in mail date: " + text);
			int year = int.Parse(match.Groups["year"].Value, CultureInfo.InvariantCulture);
			if (match.Groups["year"].Value.Length <= 2)
				year += year < 50 ? 2000 : 1900;
			else if (year < 1000)
				year += 1900;
			int second = match.Groups["second"].Success ? int.Parse(match.Groups["second"].Value, CultureInfo.InvariantCulture) : 0;
			if (second == 60)
				second = 59;

			var local = new DateTime(year, month,
				int.Parse(match.Groups["day"].Value, CultureInfo.InvariantCulture),
				int.Parse(match.Groups["hour"].Value, CultureInfo.InvariantCulture),
				int.Parse(match.Groups["minute"].Value, CultureInfo.InvariantCulture),
				second, DateTimeKind.Unspecified);
			return DateTime.SpecifyKind(local - ZoneOffset(match.Groups["zone"].Value), DateTimeKind.Utc);
		}

		/// <summary>
		/// The time the text names, in the local time zone of this machine.
		/// </summary>
		public static DateTime ParseLocalTime(string text)
		{
			return ParseUtc(text).ToLocalTime();
		}

		private static TimeSpan ZoneOffset(string zone)
		{
			if (zone.Length == 5 && (zone[0] == '+' || zone[0] == '-'))
			{
				int hours = int.Parse(zone.Substring(1, 2), CultureInfo.InvariantCulture);
				int minutes = int.Parse(zone.Substring(3, 2), CultureInfo.InvariantCulture);
				var offset = new TimeSpan(hours, minutes, 0);
				return zone[0] == '-' ? offset.Negate() : offset;
			}
			switch (zone.ToUpperInvariant())
			{
				case "EDT": return TimeSpan.FromHours(-4);
				case "EST":
				case "CDT": return TimeSpan.FromHours(-5);
				case "CST":
				case "MDT": return TimeSpan.FromHours(-6);
				case "MST":
				case "PDT": return TimeSpan.FromHours(-7);
				case "PST": return TimeSpan.FromHours(-8);
				default: return TimeSpan.Zero; // UT, GMT, Z and unknown zones count as UTC
			}
		}
	}
}
