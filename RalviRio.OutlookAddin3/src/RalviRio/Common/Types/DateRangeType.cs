/*
 * Kinds of date range, each tagged with a camelCase string and numbered from 0 in declaration
 * order.
 */
using RalviRio.Common.Util;

namespace RalviRio.Common.Types
{
	enum DateRangeType
	{
		/// <summary>
		/// NotSpecified is 0, which is the default value of an unset field of this type.
		/// </summary>
		[VersionTag("notSpecified")]
		NotSpecified,
		[VersionTag("custom")]
		Custom,
		[VersionTag("today")]
		Today,
		[VersionTag("yesterday")]
		Yesterday,
		[VersionTag("thisWeek")]
		ThisWeek,
		[VersionTag("lastWeek")]
		LastWeek,
		[VersionTag("thisMonth")]
		ThisMonth,
		[VersionTag("lastMonth")]
		LastMonth,
		[VersionTag("thisYear")]
		ThisYear,
		[VersionTag("lastYear")]
		LastYear,
		/// <summary>
		/// The last four members form two opposite pairs, one for a range and one for a date.
		/// </summary>
		[VersionTag("olderThanRange")]
		OlderThanRange,
		[VersionTag("notOlderThanRange")]
		NotOlderThanRange,
		[VersionTag("olderThanDate")]
		OlderThanDate,
		[VersionTag("notOlderThanDate")]
		NotOlderThanDate,
	}
}
