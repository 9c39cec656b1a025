/*
 * Date interval units tagged with strings; None is -1, so Day through Year are 0 to 3.
 */
using RalviRio.Common.Util;

namespace RalviRio.Common.Types
{
	enum DateInterval
	{
		[VersionTag("none")]
		None = -1,
		[VersionTag("day")]
		Day = 0,
		[VersionTag("week")]
		Week = 1,
		[VersionTag("month")]
		Month = 2,
		[VersionTag("year")]
		Year = 3,
	}
}
