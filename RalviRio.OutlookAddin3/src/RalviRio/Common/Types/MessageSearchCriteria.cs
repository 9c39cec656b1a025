/*
 * Describes a message search: a text query with flags for which message parts to search, sender
 * and recipient filters, two date ranges (message date and archive date), attachment, priority and
 * size filters, a folder and a file group. It can be built from a MessageSearchRequest and copied
 * with Clone. It is persisted either as a PropertyBag string (SerializeAsString with
 * Deserialize(string)) or as a binary layout signed "CRIT7" (Serialize with
 * Deserialize(BinaryReader)). EvaluateDateRange and EvaluateArchiveDateRange rewrite a relative or
 * local-date range in place into absolute UTC bounds and mark it EvaluatedUtc. Calling one of them
 * again on an already evaluated range throws InvalidOperationException.
 */
using RalviRio.Common.Interfaces;
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using SerializationHelper = global::BinaryStreamHelper;
using MsReadHelper = global::BinaryReadHelper;
using MsWriteHelper = global::BinaryWriteHelper;
using ExceptionHelper = global::ExceptionFormatter;

namespace RalviRio.Common.Types
{
	internal sealed class MessageSearchCriteria
	{
		public MessageSearchCriteria()
		{
		}

		/// <summary>
		/// Null request dates become DateTime.MinValue and a null FolderRecurse becomes false.
		/// Priority is cast numerically, so the request's values must line up with 0 to 3. The
		/// parsed-query fields and folder ids are left unset.
		/// </summary>
		public MessageSearchCriteria(MessageSearchRequest criteria)
		{
			this.Query = criteria.Query;
			this.QueryAttachmentContents = criteria.QueryAttachmentContents;
			this.QueryAttachments = criteria.QueryAttachments;
			this.QueryFromToCcBcc = criteria.QueryFromToCcBcc;
			this.QueryMessageBody = criteria.QueryMessageBody;
			this.QuerySubject = criteria.QuerySubject;
			this.From = criteria.From;
			this.To = criteria.To;
			this.DateRange = DateRangeHelper.Convert(criteria.DateRange);
			this.DateRangeFrom = criteria.DateRangeFrom.GetValueOrDefault(DateTime.MinValue);
			this.DateRangeTo = criteria.DateRangeTo.GetValueOrDefault(DateTime.MinValue);
			this.DateInterval = criteria.DateInterval;
			this.IntervalCount = criteria.IntervalCount;
			this.ArchiveDateRange = DateRangeHelper.Convert(criteria.ArchiveDateRange);
			this.ArchiveDateRangeFrom = criteria.ArchiveDateRangeFrom.GetValueOrDefault(DateTime.MinValue);
			this.ArchiveDateRangeTo = criteria.ArchiveDateRangeTo.GetValueOrDefault(DateTime.MinValue);
			this.ArchiveDateInterval = criteria.ArchiveDateInterval;
			this.ArchiveDateIntervalCount = criteria.ArchiveDateIntervalCount;
			this.HasAttachments = criteria.HasAttachments;
			this.Priority = (PriorityEnum)criteria.Priority;
			this.SizeMin = criteria.SizeMin;
			this.SizeMax = criteria.SizeMax;
			this.Folder = criteria.Folder;
			this.FolderRecurse = criteria.FolderRecurse.GetValueOrDefault();
			this.FileGroupID = criteria.FileGroupID;
		}

		/// <summary>
		/// Written first by Serialize and checked by Deserialize(BinaryReader) before any field is
		/// read.
		/// </summary>
		private const string SerializerSignature = "CRIT7";
		public enum DateRangeEnum
		{
			NotSpecified = 0,
			/// <summary>
			/// Marks a range whose From and To already hold UTC bounds produced by evaluation.
			/// </summary>
			EvaluatedUtc = 1,
			Custom = 2,
			Today = 3,
			Yesterday = 4,
			ThisWeek = 5,
			LastWeek = 6,
			ThisMonth = 7,
			LastMonth = 8,
			ThisYear = 9,
			LastYear = 10,
			/// <summary>
			/// The Range variants count DateInterval back from the current time. The Date variants
			/// use the date stored in the From or To field.
			/// </summary>
			OlderThanRange = 11,
			NotOlderThanRange = 12,
			OlderThanDate = 13,
			NotOlderThanDate = 14,
		}
		/// <summary>
		/// Highest defined value, usable as an upper bound when checking a numeric value before
		/// casting it.
		/// </summary>
		public static int DateRangeEnumLast = (int)DateRangeEnum.NotOlderThanDate;
		public enum PriorityEnum
		{
			NotSpecified = 0,
			Low = 1,
			Normal = 2,
			High = 3,
		}
		public static int PriorityEnumLast = (int)PriorityEnum.High;
		public string Query;
		public bool QuerySubject;
		public bool QueryFromToCcBcc;
		public bool QueryMessageBody;
		public bool QueryAttachments;
		public bool QueryAttachmentContents;
		public string From;
		public string To;
		/// <summary>
		/// None of the double-underscore fields are copied by Clone or written by either
		/// serializer.
		/// </summary>
		public ParsedQuery __QueryParsed;
		public ParsedQuery __FromParsed;
		public ParsedQuery __ToParsed;
		public DateRangeEnum DateRange;
		public DateTime DateRangeFrom;
		public DateTime DateRangeTo;
		public DateInterval DateInterval = 0;
		public int? IntervalCount;
		public DateRangeEnum ArchiveDateRange;
		public DateTime ArchiveDateRangeFrom;
		public DateTime ArchiveDateRangeTo;
		public DateInterval ArchiveDateInterval;
		public int? ArchiveDateIntervalCount;
		public bool? HasAttachments;
		public PriorityEnum Priority;
		public long? SizeMin;
		public long? SizeMax;
		public string Folder;
		public long? __FolderID;
		public long? __UserFolderID;
		public bool FolderRecurse;
		public int? FileGroupID;

		/// <summary>
		/// Optional values are written only when set, so a missing key stands for null on read.
		/// Dates, flags and enums are always written, with the enums as long.
		/// </summary>
		public string SerializeAsString()
		{
			PropertyBag s = new PropertyBag();

			s.Write("Query", this.Query);
			s.Write("QuerySubject", this.QuerySubject);
			s.Write("QueryFromToCcBcc", this.QueryFromToCcBcc);
			s.Write("QueryMessageBody", this.QueryMessageBody);
			s.Write("QueryAttachments", this.QueryAttachments);
			s.Write("QueryAttachmentContents", this.QueryAttachmentContents);
			s.Write("From", this.From);
			s.Write("To", this.To);
			s.Write("DateRange", (long)this.DateRange);
			s.Write("DateRangeFrom", this.DateRangeFrom);
			s.Write("DateRangeTo", this.DateRangeTo);
			s.Write("DateInterval", (long)DateInterval);
			if (this.IntervalCount != null)
			s.Write("IntervalCount", (long)IntervalCount.Value);
			s.Write("ArchiveDateRange", (long)this.ArchiveDateRange);
			s.Write("ArchiveDateRangeFrom", this.ArchiveDateRangeFrom);
			s.Write("ArchiveDateRangeTo", this.ArchiveDateRangeTo);
			s.Write("ArchiveDateInterval", (long)this.ArchiveDateInterval);
			if (this.ArchiveDateIntervalCount != null)
			s.Write("ArchiveDateIntervalCount", (long)this.ArchiveDateIntervalCount.Value);
			if (this.HasAttachments != null)
				s.Write("HasAttachments", this.HasAttachments.Value);
			s.Write("Priority", (long)this.Priority);
			if (this.SizeMin != null)
			s.Write("SizeMin", this.SizeMin.Value);
			if (this.SizeMax != null)
				s.Write("SizeMax", this.SizeMax.Value);
			s.Write("Folder", this.Folder);
			s.Write("FolderRecurse", this.FolderRecurse);
			if (this.FileGroupID != null)
				s.Write("FileGroupID", (long)FileGroupID.Value);

			return s.Serialize();
		}

		/// <summary>
		/// Must stay in step with Deserialize(BinaryReader). Nullable ints and the bool carry a
		/// presence flag. Sizes instead use -1 as the null marker, so a real size of -1 reads back
		/// as null.
		/// </summary>
		public void Serialize(BinaryWriter writer)
		{
			SerializationHelper.WriteSignature(writer, SerializerSignature);
			SerializationHelper.WriteString(writer, this.Query);
			writer.Write(this.QuerySubject);
			writer.Write(this.QueryFromToCcBcc);
			writer.Write(this.QueryMessageBody);
			writer.Write(this.QueryAttachments);
			writer.Write(this.QueryAttachmentContents);
			SerializationHelper.WriteString(writer, this.From);
			SerializationHelper.WriteString(writer, this.To);
			writer.Write((Int32)this.DateRange);
			MsWriteHelper.MSWriteDateTimeUtc(writer, this.DateRangeFrom);
			MsWriteHelper.MSWriteDateTimeUtc(writer, this.DateRangeTo);
			writer.Write((Int32)this.DateInterval);
			writer.Write(this.IntervalCount != null);
			if (this.IntervalCount != null)
				writer.Write((Int32)this.IntervalCount);
			writer.Write((Int32)this.ArchiveDateRange);
			MsWriteHelper.MSWriteDateTimeUtc(writer, this.ArchiveDateRangeFrom);
			MsWriteHelper.MSWriteDateTimeUtc(writer, this.ArchiveDateRangeTo);
			writer.Write((Int32)this.ArchiveDateInterval);
			writer.Write(this.ArchiveDateIntervalCount != null);
			if (this.ArchiveDateIntervalCount != null)
				writer.Write((Int32)this.ArchiveDateIntervalCount);
			writer.Write(this.HasAttachments != null);
			if (this.HasAttachments != null)
				writer.Write((Boolean)this.HasAttachments);
			writer.Write((Int32)this.Priority);
			// SizeMin.Value is long, so the conditional is long and always writes eight bytes,
			// including for -1.
			writer.Write(this.SizeMin != null ? this.SizeMin.Value : -1);
			writer.Write(this.SizeMax != null ? this.SizeMax.Value : -1);
			SerializationHelper.WriteString(writer, this.Folder);
			writer.Write(this.FolderRecurse);
			writer.Write(this.FileGroupID != null);
			if (this.FileGroupID != null)
				writer.Write((int)this.FileGroupID.Value);
		}

		public enum Field
		{
			Folder
		}

		/// <summary>
		/// Reverses SerializeAsString. DateRange and Priority use .Value, so a string without those
		/// keys throws InvalidOperationException. Any other missing key falls back to a default or
		/// null.
		/// </summary>
		public static MessageSearchCriteria Deserialize(string str)
		{
			PropertyBag s = PropertyBag.Deserialize(str);
			MessageSearchCriteria ret = new MessageSearchCriteria();
			ret.Query = s.ReadString("Query");
			ret.QuerySubject = s.ReadBoolean("QuerySubject").GetValueOrDefault();
			ret.QueryFromToCcBcc = s.ReadBoolean("QueryFromToCcBcc").GetValueOrDefault();
			ret.QueryMessageBody = s.ReadBoolean("QueryMessageBody").GetValueOrDefault();
			ret.QueryAttachments = s.ReadBoolean("QueryAttachments").GetValueOrDefault();
			ret.QueryAttachmentContents = s.ReadBoolean("QueryAttachmentContents").GetValueOrDefault();
			ret.From = s.ReadString("From");
			ret.To = s.ReadString("To");
			ret.DateRange = (DateRangeEnum)s.ReadInt32("DateRange").Value;
			ret.DateRangeFrom = s.ReadDateTime("DateRangeFrom").GetValueOrDefault();
			ret.DateRangeTo = s.ReadDateTime("DateRangeTo").GetValueOrDefault();
			ret.DateInterval = (DateInterval)s.ReadInt32("DateInterval").GetValueOrDefault();
			ret.IntervalCount = s.ReadInt32("IntervalCount");
			ret.ArchiveDateRange = (DateRangeEnum)s.ReadInt32("ArchiveDateRange").GetValueOrDefault();
			ret.ArchiveDateRangeFrom = s.ReadDateTime("ArchiveDateRangeFrom").GetValueOrDefault();
			ret.ArchiveDateRangeTo = s.ReadDateTime("ArchiveDateRangeTo").GetValueOrDefault();
			// A missing key yields -1 cast to DateInterval rather than 0.
			ret.ArchiveDateInterval = (DateInterval)s.ReadInt32("ArchiveDateInterval").GetValueOrDefault(-1);
			// A missing key yields 0 here, while a missing IntervalCount stays null.
			ret.ArchiveDateIntervalCount = s.ReadInt32("ArchiveDateIntervalCount").GetValueOrDefault();
			ret.HasAttachments = s.ReadBoolean("HasAttachments");
			ret.Priority = (PriorityEnum)s.ReadInt32("Priority").Value;
			ret.SizeMin = s.ReadInt64("SizeMin");
			ret.SizeMax = s.ReadInt64("SizeMax");
			ret.Folder = s.ReadString("Folder");
			ret.FolderRecurse = s.ReadBoolean("FolderRecurse").GetValueOrDefault();
			ret.FileGroupID = s.ReadInt32("FileGroupID");
			return ret;

		}

		/// <summary>
		/// Reads the fields in Serialize's order after the signature check, and turns the -1 size
		/// markers back into null.
		/// </summary>
		public static MessageSearchCriteria Deserialize(BinaryReader reader)
		{
			MessageSearchCriteria ret = new MessageSearchCriteria();
			SerializationHelper.RequireSignature(reader, SerializerSignature);
			ret.Query = SerializationHelper.ReadString(reader);
			ret.QuerySubject = reader.ReadBoolean();
			ret.QueryFromToCcBcc = reader.ReadBoolean();
			ret.QueryMessageBody = reader.ReadBoolean();
			ret.QueryAttachments = reader.ReadBoolean();
			ret.QueryAttachmentContents = reader.ReadBoolean();
			ret.From = SerializationHelper.ReadString(reader);
			ret.To = SerializationHelper.ReadString(reader);
			ret.DateRange = (DateRangeEnum)reader.ReadInt32();
			ret.DateRangeFrom = MsReadHelper.MSReadDateTimeUtc(reader);
			ret.DateRangeTo = MsReadHelper.MSReadDateTimeUtc(reader);
			ret.DateInterval = (DateInterval)reader.ReadInt32();
			ret.IntervalCount = null;
			if (reader.ReadBoolean())
				ret.IntervalCount = reader.ReadInt32();
			ret.ArchiveDateRange = (DateRangeEnum)reader.ReadInt32();
			ret.ArchiveDateRangeFrom = MsReadHelper.MSReadDateTimeUtc(reader);
			ret.ArchiveDateRangeTo = MsReadHelper.MSReadDateTimeUtc(reader);
			ret.ArchiveDateInterval = (DateInterval)reader.ReadInt32();
			ret.ArchiveDateIntervalCount = null;
			if (reader.ReadBoolean())
				ret.ArchiveDateIntervalCount = reader.ReadInt32();
			ret.HasAttachments = null;
			if (reader.ReadBoolean())
				ret.HasAttachments = reader.ReadBoolean();
			ret.Priority = (PriorityEnum)reader.ReadInt32();
			ret.SizeMin = reader.ReadInt64();
			if (ret.SizeMin == -1)
				ret.SizeMin = null;
			ret.SizeMax = reader.ReadInt64();
			if (ret.SizeMax == -1)
				ret.SizeMax = null;
			ret.Folder = SerializationHelper.ReadString(reader);
			ret.FolderRecurse = reader.ReadBoolean();
			if (reader.ReadBoolean())
				ret.FileGroupID = reader.ReadInt32();
			return ret;
		}

		/// <summary>
		/// Copies every persisted field one by one. The double-underscore fields stay at their
		/// defaults on the copy.
		/// </summary>
		public MessageSearchCriteria Clone()
		{
			MessageSearchCriteria ret = new MessageSearchCriteria();
			ret.Query = this.Query;
			ret.QuerySubject = this.QuerySubject;
			ret.QueryFromToCcBcc = this.QueryFromToCcBcc;
			ret.QueryMessageBody = this.QueryMessageBody;
			ret.QueryAttachments = this.QueryAttachments;
			ret.QueryAttachmentContents = this.QueryAttachmentContents;
			ret.From = this.From;
			ret.To = this.To;
			ret.DateRange = this.DateRange;
			ret.DateRangeFrom = this.DateRangeFrom;
			ret.DateRangeTo = this.DateRangeTo;
			ret.DateInterval = this.DateInterval;
			ret.IntervalCount = this.IntervalCount;
			ret.ArchiveDateRange = this.ArchiveDateRange;
			ret.ArchiveDateRangeFrom = this.ArchiveDateRangeFrom;
			ret.ArchiveDateRangeTo = this.ArchiveDateRangeTo;
			ret.ArchiveDateInterval = this.ArchiveDateInterval;
			ret.ArchiveDateIntervalCount = this.ArchiveDateIntervalCount;
			ret.HasAttachments = this.HasAttachments;
			ret.Priority = this.Priority;
			ret.SizeMin = this.SizeMin;
			ret.SizeMax = this.SizeMax;
			ret.Folder = this.Folder;
			ret.FolderRecurse = this.FolderRecurse;
			ret.FileGroupID = this.FileGroupID;
			return ret;
		}

		/// <summary>
		/// Evaluates against the current UTC time. The private overload takes the time as a
		/// parameter instead.
		/// </summary>
		public void EvaluateDateRange(TimeZoneInfo timeZoneInfo)
		{
			EvaluateDateRange(timeZoneInfo, DateTime.UtcNow);
		}
		private void EvaluateDateRange(TimeZoneInfo timeZoneInfo, DateTime utcNow)
		{
			EvaluateDateRange(timeZoneInfo, utcNow, ref this.DateRange, ref this.DateRangeFrom, ref this.DateRangeTo, this.DateInterval, this.IntervalCount);
		}

		public void EvaluateArchiveDateRange(TimeZoneInfo timeZoneInfo)
		{
			EvaluateArchiveDateRange(timeZoneInfo, DateTime.UtcNow);
		}
		private void EvaluateArchiveDateRange(TimeZoneInfo timeZoneInfo, DateTime utcNow)
		{
			EvaluateDateRange(timeZoneInfo, utcNow, ref this.ArchiveDateRange, ref this.ArchiveDateRangeFrom, ref this.ArchiveDateRangeTo, this.ArchiveDateInterval, this.ArchiveDateIntervalCount);
		}

		/// <summary>
		/// Subtracting one tick turns an exclusive bound into an inclusive last instant. For
		/// example, midnight starting the next day becomes 23:59:59.9999999 of the day before.
		/// </summary>
		private static DateTime TweakDateRangeTo(DateTime dateRangeTo)
		{
			return dateRangeTo.AddTicks(-1);
		}

		/// <summary>
		/// Rewrites the three ref values in place. NotSpecified is left untouched, and every other
		/// handled case ends with dateRange set to EvaluatedUtc and UTC bounds in From and To.
		/// </summary>
		private static void EvaluateDateRange(TimeZoneInfo timeZoneInfo, DateTime utcNow, ref DateRangeEnum dateRange, ref DateTime dateRangeFrom, ref DateTime dateRangeTo, DateInterval dateInterval, int? intervalCount)
		{
			if (dateRange == DateRangeEnum.NotSpecified)
				return;
			DateTime newDateRangeFrom;
			DateTime newDateRangeTo;
			switch (dateRange)
			{
				case DateRangeEnum.OlderThanRange:
					try
					{
						dateRange       = DateRangeEnum.EvaluatedUtc;
						dateRangeFrom   = DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc);
						// The upper bound is utcNow moved back intervalCount intervals, minus one
						// tick, and a null count is treated as 0. Any exception from DateAdd is
						// rethrown as a UserErrorException with its stack trace preserved.
						dateRangeTo     = TweakDateRangeTo(DateIntervalMath.DateAdd(dateInterval, (-1)*intervalCount.GetValueOrDefault(0), utcNow));
					}
					catch (Exception exc)
					{
						ExceptionHelper.PreserveStackTraceBeforeRethrow(exc);
						throw new UserErrorException(SR.SearchRangeValueOutOfRange, exc);
					}
					break;
				case DateRangeEnum.NotOlderThanRange:
					try
					{
						dateRange       = DateRangeEnum.EvaluatedUtc;
						dateRangeFrom   = DateIntervalMath.DateAdd(dateInterval, (-1)*intervalCount.GetValueOrDefault(0), utcNow);
						// The lower bound is now minus the interval count, and the upper bound is
						// DateTime.MaxValue less one tick.
						dateRangeTo     = TweakDateRangeTo(DateTime.SpecifyKind(DateTime.MaxValue, DateTimeKind.Utc));
					}
					catch (Exception exc)
					{
						ExceptionHelper.PreserveStackTraceBeforeRethrow(exc);
						throw new UserErrorException(SR.SearchRangeValueOutOfRange, exc);
					}
					break;
				case DateRangeEnum.OlderThanDate:
					// Only the date part is kept and read as local time in timeZoneInfo. Its UTC
					// start minus one tick means strictly before that local day.
					newDateRangeTo = DateTime.SpecifyKind(dateRangeTo.Date, DateTimeKind.Unspecified);
					dateRange = DateRangeEnum.EvaluatedUtc;
					dateRangeFrom = DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc);
					dateRangeTo = TweakDateRangeTo(TimeZoneInfo.ConvertTimeToUtc(newDateRangeTo, timeZoneInfo));
					break;
				case DateRangeEnum.NotOlderThanDate:
					// The start of the stored local day, converted to UTC, becomes an inclusive
					// lower bound with no upper limit.
					newDateRangeFrom = DateTime.SpecifyKind(dateRangeFrom.Date, DateTimeKind.Unspecified);
					dateRange = DateRangeEnum.EvaluatedUtc;
					dateRangeFrom = TimeZoneInfo.ConvertTimeToUtc(newDateRangeFrom, timeZoneInfo);
					dateRangeTo = TweakDateRangeTo(DateTime.SpecifyKind(DateTime.MaxValue, DateTimeKind.Utc));
					break;
				default:
					// Kind is set to Unspecified because ConvertTimeToUtc with an explicit source
					// zone throws ArgumentException for a Local or Utc kind that disagrees with
					// that zone.
					DateTime todayDate = DateTime.SpecifyKind(TimeZoneInfo.ConvertTimeFromUtc(utcNow, timeZoneInfo).Date, DateTimeKind.Unspecified);
					switch (dateRange)
					{
						// Custom keeps only the date parts of the stored bounds, and both days are
						// inclusive.
						case DateRangeEnum.Custom:
							newDateRangeFrom = DateTime.SpecifyKind(dateRangeFrom.Date, DateTimeKind.Unspecified);
							newDateRangeTo = DateTime.SpecifyKind(dateRangeTo.Date, DateTimeKind.Unspecified);
							break;
						case DateRangeEnum.Today:
							newDateRangeFrom = todayDate;
							newDateRangeTo = todayDate;
							break;
						case DateRangeEnum.Yesterday:
							newDateRangeFrom = todayDate.AddDays(-1);
							newDateRangeTo = newDateRangeFrom;
							break;
						case DateRangeEnum.ThisWeek:
							newDateRangeFrom = GetBeginningOfWeek(todayDate);
							newDateRangeTo = newDateRangeFrom.AddDays(6);
							break;
						case DateRangeEnum.LastWeek:
							newDateRangeFrom = GetBeginningOfWeek(todayDate).AddDays(-7);
							newDateRangeTo = newDateRangeFrom.AddDays(6);
							break;
						case DateRangeEnum.ThisMonth:
							// Moving back Day-1 days reaches the 1st. For example, on the 17th
							// AddDays(-16) gives the 1st, and the end is one month later minus one
							// day, the last day of the month.
							newDateRangeFrom = todayDate.AddDays(-todayDate.Day + 1);
							newDateRangeTo = newDateRangeFrom.AddMonths(1).AddDays(-1);
							break;
						case DateRangeEnum.LastMonth:
							newDateRangeFrom = todayDate.AddDays(-todayDate.Day + 1).AddMonths(-1);
							newDateRangeTo = newDateRangeFrom.AddMonths(1).AddDays(-1);
							break;
						case DateRangeEnum.ThisYear:
							// Moving back DayOfYear-1 days reaches January 1, and the end is
							// December 31.
							newDateRangeFrom = todayDate.AddDays(-todayDate.DayOfYear + 1);
							newDateRangeTo = newDateRangeFrom.AddYears(1).AddDays(-1);
							break;
						case DateRangeEnum.LastYear:
							newDateRangeFrom = todayDate.AddDays(-todayDate.DayOfYear + 1).AddYears(-1);
							newDateRangeTo = newDateRangeFrom.AddYears(1).AddDays(-1);
							break;
						// EvaluatedUtc reaches this branch, so evaluating a range twice throws
						// here.
						default:
							throw new InvalidOperationException("Unknown DateRange.");
					}
					// Each case gives inclusive whole days, and adding a day minus one tick ends
					// the range at the final tick of the last day. For example, Today runs from
					// local 00:00 to 23:59:59.9999999, and both bounds are then converted to UTC.
					newDateRangeTo = TweakDateRangeTo(newDateRangeTo.AddDays(1));
					dateRange = DateRangeEnum.EvaluatedUtc;
					dateRangeFrom = TimeZoneInfo.ConvertTimeToUtc(newDateRangeFrom, timeZoneInfo);
					dateRangeTo = TimeZoneInfo.ConvertTimeToUtc(newDateRangeTo, timeZoneInfo);
					break;
			}
		}

		/// <summary>
		/// Goes back 0 to 6 days to the current thread culture's FirstDayOfWeek. With Monday (1)
		/// first and a Wednesday (3), d = -2. With a Sunday (0), d = 1, then 1 - 7 = -6, landing on
		/// the previous Monday. Every defined DayOfWeek takes the AddDays branch.
		/// </summary>
		internal static DateTime GetBeginningOfWeek(DateTime today)
		{
			int d;
			d = (int)System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.FirstDayOfWeek - (int)today.DayOfWeek;
			if (d == 0)
				return today;
			if (d > 0)
				d -= 7;
			switch (today.DayOfWeek)
			{
				case DayOfWeek.Sunday:
				case DayOfWeek.Monday:
				case DayOfWeek.Tuesday:
				case DayOfWeek.Wednesday:
				case DayOfWeek.Thursday:
				case DayOfWeek.Friday:
				case DayOfWeek.Saturday:
					return today.AddDays(d);
				default:
					return today;
			}
		}

		/// <summary>
		/// True when a non-recursive folder is the only filter. The query flags and FileGroupID are
		/// not checked.
		/// </summary>
		public bool IsFolderContentsQuery
		{
			get
			{
				return Query == null && From == null && To == null && DateRange == DateRangeEnum.NotSpecified
				 && ArchiveDateRange == DateRangeEnum.NotSpecified
				 && HasAttachments == null && Priority == PriorityEnum.NotSpecified
				 && SizeMin == null && SizeMax == null
					&& this.Folder != null && !FolderRecurse;
			}
		}
	}
}
