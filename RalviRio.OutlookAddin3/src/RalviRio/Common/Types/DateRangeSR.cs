using System.Globalization;
using System.Resources;

namespace RalviRio.Common.Types
{
	/// <summary>
	/// Display texts of the date range choices; the texts are in DateRangeSR.resx.
	/// </summary>
	internal static class DateRangeSR
	{
		private static readonly ResourceManager resourceManager = new ResourceManager("RalviRio.Common.Types.DateRangeSR", typeof(DateRangeSR).Assembly);

		public static CultureInfo Culture { get; set; }

		public static string DateRangeType_NotSpecified
		{
			get { return resourceManager.GetString("DateRangeType_NotSpecified", Culture); }
		}

		public static string DateRangeType_Custom
		{
			get { return resourceManager.GetString("DateRangeType_Custom", Culture); }
		}

		public static string DateRangeType_Today
		{
			get { return resourceManager.GetString("DateRangeType_Today", Culture); }
		}

		public static string DateRangeType_Yesterday
		{
			get { return resourceManager.GetString("DateRangeType_Yesterday", Culture); }
		}

		public static string DateRangeType_ThisWeek
		{
			get { return resourceManager.GetString("DateRangeType_ThisWeek", Culture); }
		}

		public static string DateRangeType_LastWeek
		{
			get { return resourceManager.GetString("DateRangeType_LastWeek", Culture); }
		}

		public static string DateRangeType_ThisMonth
		{
			get { return resourceManager.GetString("DateRangeType_ThisMonth", Culture); }
		}

		public static string DateRangeType_LastMonth
		{
			get { return resourceManager.GetString("DateRangeType_LastMonth", Culture); }
		}

		public static string DateRangeType_ThisYear
		{
			get { return resourceManager.GetString("DateRangeType_ThisYear", Culture); }
		}

		public static string DateRangeType_LastYear
		{
			get { return resourceManager.GetString("DateRangeType_LastYear", Culture); }
		}

		public static string DateRangeType_OlderThanRange
		{
			get { return resourceManager.GetString("DateRangeType_OlderThanRange", Culture); }
		}

		public static string DateRangeType_NotOlderThanRange
		{
			get { return resourceManager.GetString("DateRangeType_NotOlderThanRange", Culture); }
		}

		public static string DateRangeType_OlderThanDate
		{
			get { return resourceManager.GetString("DateRangeType_OlderThanDate", Culture); }
		}

		public static string DateRangeType_NotOlderThanDate
		{
			get { return resourceManager.GetString("DateRangeType_NotOlderThanDate", Culture); }
		}

		public static string DateRange_To
		{
			get { return resourceManager.GetString("DateRange_To", Culture); }
		}
	}
}
