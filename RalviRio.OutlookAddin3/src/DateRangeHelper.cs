/*
 * Maps date range choices between DateRangeType, display text and the search criteria's
 * DateRangeEnum, and holds fixed, ordered lists of choices. GetStatusReportParamValue turns a
 * position in the status-report list into a lowercase parameter value. Format and the two Convert
 * overloads are plain switches. Each throws InvalidOperationException for any value it does not
 * list, so a new enum member must be added to every switch that should accept it.
 */
using System;

internal static class DateRangeHelper
{
    /// <summary>
    /// Ten choices, starting with NotSpecified and Custom. The OlderThan and NotOlderThan types are
    /// not offered here, although Format and Convert handle them.
    /// </summary>
    public static readonly RalviRio.Common.Types.DateRangeType[] ValuesForDateRangeControl = {
        RalviRio.Common.Types.DateRangeType.NotSpecified,
        RalviRio.Common.Types.DateRangeType.Custom,
        RalviRio.Common.Types.DateRangeType.Today,
        RalviRio.Common.Types.DateRangeType.Yesterday,
        RalviRio.Common.Types.DateRangeType.ThisWeek,
        RalviRio.Common.Types.DateRangeType.LastWeek,
        RalviRio.Common.Types.DateRangeType.ThisMonth,
        RalviRio.Common.Types.DateRangeType.LastMonth,
        RalviRio.Common.Types.DateRangeType.ThisYear,
        RalviRio.Common.Types.DateRangeType.LastYear
    };

    /// <summary>
    /// Only relative ranges from Today through LastMonth; Custom, NotSpecified and the yearly
    /// ranges are left out. Indexes 0 to 5 are the only valid positions.
    /// </summary>
    public static readonly RalviRio.Common.Types.DateRangeType[] ValuesForStatusReports = {
        RalviRio.Common.Types.DateRangeType.Today,
        RalviRio.Common.Types.DateRangeType.Yesterday,
        RalviRio.Common.Types.DateRangeType.ThisWeek,
        RalviRio.Common.Types.DateRangeType.LastWeek,
        RalviRio.Common.Types.DateRangeType.ThisMonth,
        RalviRio.Common.Types.DateRangeType.LastMonth
    };

    /// <summary>
    /// Position in ValuesForStatusReports, so the default picks Yesterday; it must stay below that
    /// array's length of 6.
    /// </summary>
    public static readonly int StatusReportDefaultIndex = 1;

    /// <summary>
    /// Takes the enum member's name and lowercases it with invariant casing, so index 1 yields
    /// "yesterday" and index 4 yields "thismonth". An index outside 0 to 5 throws
    /// IndexOutOfRangeException from the array access.
    /// </summary>
    public static string GetStatusReportParamValue(int idx) => ValuesForStatusReports[idx].ToString().ToLowerInvariant();

    /// <summary>
    /// Returns the DateRangeSR resource string for the given type, so the text is whatever those
    /// resources hold. Unlisted members and undefined numeric values cast to the enum reach the
    /// default branch and throw.
    /// </summary>
    public static string Format(RalviRio.Common.Types.DateRangeType type)
    {
        switch (type)
        {
            case RalviRio.Common.Types.DateRangeType.NotSpecified:
                return RalviRio.Common.Types.DateRangeSR.DateRangeType_NotSpecified;
            case RalviRio.Common.Types.DateRangeType.Custom:
                return RalviRio.Common.Types.DateRangeSR.DateRangeType_Custom;
            case RalviRio.Common.Types.DateRangeType.Today:
                return RalviRio.Common.Types.DateRangeSR.DateRangeType_Today;
            case RalviRio.Common.Types.DateRangeType.Yesterday:
                return RalviRio.Common.Types.DateRangeSR.DateRangeType_Yesterday;
            case RalviRio.Common.Types.DateRangeType.ThisWeek:
                return RalviRio.Common.Types.DateRangeSR.DateRangeType_ThisWeek;
            case RalviRio.Common.Types.DateRangeType.LastWeek:
                return RalviRio.Common.Types.DateRangeSR.DateRangeType_LastWeek;
            case RalviRio.Common.Types.DateRangeType.ThisMonth:
                return RalviRio.Common.Types.DateRangeSR.DateRangeType_ThisMonth;
            case RalviRio.Common.Types.DateRangeType.LastMonth:
                return RalviRio.Common.Types.DateRangeSR.DateRangeType_LastMonth;
            case RalviRio.Common.Types.DateRangeType.ThisYear:
                return RalviRio.Common.Types.DateRangeSR.DateRangeType_ThisYear;
            case RalviRio.Common.Types.DateRangeType.LastYear:
                return RalviRio.Common.Types.DateRangeSR.DateRangeType_LastYear;
            case RalviRio.Common.Types.DateRangeType.OlderThanRange:
                return RalviRio.Common.Types.DateRangeSR.DateRangeType_OlderThanRange;
            case RalviRio.Common.Types.DateRangeType.NotOlderThanRange:
                return RalviRio.Common.Types.DateRangeSR.DateRangeType_NotOlderThanRange;
            case RalviRio.Common.Types.DateRangeType.OlderThanDate:
                return RalviRio.Common.Types.DateRangeSR.DateRangeType_OlderThanDate;
            case RalviRio.Common.Types.DateRangeType.NotOlderThanDate:
                return RalviRio.Common.Types.DateRangeSR.DateRangeType_NotOlderThanDate;
            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Translates to the criteria enum member of the same name, one to one for the fourteen listed
    /// members; any other value throws InvalidOperationException.
    /// </summary>
    public static RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum Convert(RalviRio.Common.Types.DateRangeType type)
    {
        switch (type)
        {
            case RalviRio.Common.Types.DateRangeType.NotSpecified:
                return RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.NotSpecified;
            case RalviRio.Common.Types.DateRangeType.Custom:
                return RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.Custom;
            case RalviRio.Common.Types.DateRangeType.Today:
                return RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.Today;
            case RalviRio.Common.Types.DateRangeType.Yesterday:
                return RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.Yesterday;
            case RalviRio.Common.Types.DateRangeType.ThisWeek:
                return RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.ThisWeek;
            case RalviRio.Common.Types.DateRangeType.LastWeek:
                return RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.LastWeek;
            case RalviRio.Common.Types.DateRangeType.ThisMonth:
                return RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.ThisMonth;
            case RalviRio.Common.Types.DateRangeType.LastMonth:
                return RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.LastMonth;
            case RalviRio.Common.Types.DateRangeType.ThisYear:
                return RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.ThisYear;
            case RalviRio.Common.Types.DateRangeType.LastYear:
                return RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.LastYear;
            case RalviRio.Common.Types.DateRangeType.OlderThanRange:
                return RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.OlderThanRange;
            case RalviRio.Common.Types.DateRangeType.NotOlderThanRange:
                return RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.NotOlderThanRange;
            case RalviRio.Common.Types.DateRangeType.OlderThanDate:
                return RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.OlderThanDate;
            case RalviRio.Common.Types.DateRangeType.NotOlderThanDate:
                return RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.NotOlderThanDate;
            default:
                // Reached by any DateRangeType not listed above, including an undefined numeric
                // value cast to the enum.
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Reverse of the other Convert overload, except that it also accepts EvaluatedUtc, which has
    /// no same-named DateRangeType.
    /// </summary>
    public static RalviRio.Common.Types.DateRangeType Convert(RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum type)
    {
        switch (type)
        {
            case RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.NotSpecified:
                return RalviRio.Common.Types.DateRangeType.NotSpecified;
            // Falls through to the Custom case, so EvaluatedUtc converts to Custom. Converting
            // that result back gives Custom, not EvaluatedUtc, so this member does not survive a
            // round trip.
            case RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.EvaluatedUtc:
            case RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.Custom:
                return RalviRio.Common.Types.DateRangeType.Custom;
            case RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.Today:
                return RalviRio.Common.Types.DateRangeType.Today;
            case RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.Yesterday:
                return RalviRio.Common.Types.DateRangeType.Yesterday;
            case RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.ThisWeek:
                return RalviRio.Common.Types.DateRangeType.ThisWeek;
            case RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.LastWeek:
                return RalviRio.Common.Types.DateRangeType.LastWeek;
            case RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.ThisMonth:
                return RalviRio.Common.Types.DateRangeType.ThisMonth;
            case RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.LastMonth:
                return RalviRio.Common.Types.DateRangeType.LastMonth;
            case RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.ThisYear:
                return RalviRio.Common.Types.DateRangeType.ThisYear;
            case RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.LastYear:
                return RalviRio.Common.Types.DateRangeType.LastYear;
            case RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.OlderThanRange:
                return RalviRio.Common.Types.DateRangeType.OlderThanRange;
            case RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.NotOlderThanRange:
                return RalviRio.Common.Types.DateRangeType.NotOlderThanRange;
            case RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.OlderThanDate:
                return RalviRio.Common.Types.DateRangeType.OlderThanDate;
            case RalviRio.Common.Types.MessageSearchCriteria.DateRangeEnum.NotOlderThanDate:
                return RalviRio.Common.Types.DateRangeType.NotOlderThanDate;
            // Any criteria member not listed above, or an undefined numeric value, ends here.
            default:
                throw new InvalidOperationException();
        }
    }
}
