/*
 * Describes when a job runs and turns that into display text, a validity check and two storage
 * forms. The kind decides which nullable fields matter: Once needs Date, Interval needs Interval,
 * Daily needs Time, Weekly needs DayOfWeek and Time, and Monthly needs Time with optional
 * DayOfWeek and DayOfMonth. Every kind also needs a time zone ID. IsValid guards ToDisplayString,
 * which reads those fields with .Value. JSON output is opt-in, while Serialize writes every field
 * into a PropertyBag string. Interval helpers snap any minute count onto a fixed list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using RalviRio.Common;

#region Job Declarations

/// <summary>
///     Defines when a job runs: once, at an interval, daily, weekly or monthly
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
internal sealed class JobSchedule
{
    private bool _Enabled;
    private string _timeZoneID;

    private ScheduleType _kind;

    private DateTime? _date;
    private int? _interval;
    private DayOfWeek? _dayOfWeek;
    private int? _dayOfMonth;
    private TimeSpan? _time;

    // display only
    private string _timeZoneDisplayName;

    /// <summary>
    /// Not part of the JSON output; it is kept only in the PropertyBag form, where Deserialize tags
    /// it as UTC.
    /// </summary>
    private DateTime _startDateUtc;

    [JsonIgnore]
    public bool Enabled
    {
        get { return _Enabled; }
        set { _Enabled = value; }
    }

    [JsonProperty("timeZoneId")]
    public string TimeZoneID
    {
        get { return _timeZoneID; }
        set { _timeZoneID = value; }
    }

    [JsonIgnore]
    public ScheduleType Kind
    {
        get { return _kind; }
        set { _kind = value; }
    }

    [JsonProperty("date", NullValueHandling = NullValueHandling.Ignore)]
    public DateTime? Date
    {
        get { return _date; }
        set
        {
            if (!value.HasValue)
            {
                _date = null;
                return;
            }

            // The DateTimeKind is reset to Unspecified and the ticks stay the same, so any Utc or
            // Local marker on the incoming value is dropped.
            _date = DateTime.SpecifyKind(value.Value, DateTimeKind.Unspecified);
        }
    }

    [JsonProperty("interval", NullValueHandling = NullValueHandling.Ignore)]
    public int? Interval
    {
        get { return _interval; }
        set { _interval = value; }
    }

    [JsonIgnore]
    public DayOfWeek? DayOfWeek
    {
        get { return _dayOfWeek; }
        set { _dayOfWeek = value; }
    }

    /// <summary>
    /// DayOfWeek itself is not in the JSON, so the JSON carries the enum name, such as "Friday", or
    /// leaves the property out when it is unset.
    /// </summary>
    [JsonProperty("dayOfWeek", NullValueHandling = NullValueHandling.Ignore)]
    public string __JsonDayOfWeek
    {
        get { return DayOfWeek?.ToString(); }
    }

    /// <summary>
    /// When DayOfWeek is set, this is a weekday ordinal from 1 to 4; without DayOfWeek it is a
    /// calendar day from 1 to 31; null means "last". It has no JsonProperty, so it reaches JSON
    /// only through __JsonDayOfMonth.
    /// </summary>
    public int? DayOfMonth
    {
        get { return _dayOfMonth; }
        set { _dayOfMonth = value; }
    }

    [JsonProperty("dayOfMonth", NullValueHandling = NullValueHandling.Ignore)]
    public string __JsonDayOfMonth
    {
        get
        {
            // Left out of JSON for non-monthly kinds; for monthly schedules a null DayOfMonth is
            // written as "Last".
            if (Kind != ScheduleType.Monthly)
            {
                return null;
            }

            if (DayOfMonth == null)
            {
                return "Last";
            }

            return DayOfMonth.ToString();
        }
    }

    [JsonProperty("time", NullValueHandling = NullValueHandling.Ignore)]
    public TimeSpan? Time
    {
        get { return _time; }
        set
        {
            if (!value.HasValue)
            {
                _time = null;
                return;
            }

            // only take hours and minutes
            _time = new TimeSpan(value.Value.Hours, value.Value.Minutes, 0);
        }
    }

    public string TimeZoneDisplayName
    {
        get { return _timeZoneDisplayName; }
        set { _timeZoneDisplayName = value; }
    }

    public DateTime StartDateUtc
    {
        get { return _startDateUtc; }
        set { _startDateUtc = value; }
    }

    public string ToDisplayString()
    {
        // Checked first because the branches below read Date, Interval, Time and DayOfWeek with
        // .Value, and IsValid ensures those are set for the chosen kind.
        if (!IsValid)
        {
            return SR.JobInvalid;
        }

        string jobDescription;

        switch (Kind)
        {
            case ScheduleType.Once:
                jobDescription = SR.JobOnce(Date.Value.ToShortDateString(), Date.Value.ToShortTimeString());
                break;

            case ScheduleType.Interval:
                jobDescription = SR.JobInterval(GetIntervalAsString(Interval.Value));
                break;

            case ScheduleType.Daily:
                // The TimeSpan is placed on DateTime.MinValue so it can be formatted as a clock
                // time in the current culture; for example, 14:30 shows as "2:30 PM" under en-US.
                jobDescription = SR.JobDaily(new DateTime(DateTime.MinValue.Add(Time.Value).Ticks).ToShortTimeString());
                break;

            case ScheduleType.Weekly:
                jobDescription = SR.JobWeekly(
                    CultureInfo.CurrentUICulture.DateTimeFormat.GetDayName(DayOfWeek.Value),
                    new DateTime(DateTime.MinValue.Add(Time.Value).Ticks).ToShortTimeString());
                break;

            case ScheduleType.Monthly:
                // With a weekday set, DayOfMonth picks the first to fourth such weekday; without
                // one it picks a calendar day; in both cases null means the last one.
                if (DayOfWeek != null)
                {
                    if (DayOfMonth.HasValue)
                    {
                        // e.g. Every 1st Friday
                        jobDescription = SR.JobMonthlyWeekDay(DayOfMonth.Value.ToString(), CultureInfo.CurrentUICulture.DateTimeFormat.GetDayName(DayOfWeek.Value), new DateTime(DateTime.MinValue.Add(Time.Value).Ticks).ToShortTimeString());
                    }
                    else
                    {
                        // e.g. Last Friday of every month
                        jobDescription = SR.JobMonthlyLastWeekDay(CultureInfo.CurrentUICulture.DateTimeFormat.GetDayName(DayOfWeek.Value), new DateTime(DateTime.MinValue.Add(Time.Value).Ticks).ToShortTimeString());
                    }
                }
                else
                {
                    if (DayOfMonth.HasValue)
                    {
                        // e.g. Every 1st day of every month
                        jobDescription = SR.JobMonthlyDay(DayOfMonth.Value.ToString(), new DateTime(DateTime.MinValue.Add(Time.Value).Ticks).ToShortTimeString());
                    }
                    else
                    {
                        // e.g. Every last day of the month
                        jobDescription = SR.JobMonthlyLastDay(new DateTime(DateTime.MinValue.Add(Time.Value).Ticks).ToShortTimeString());
                    }
                }

                break;

            default:
                return "Invalid";
        }

        // append tz information if the timezone used is not local
        if (TimeZoneID != TimeZoneInfo.Local.Id)
        {
            jobDescription += ", " + GetTimeZoneDisplayText();
        }

        return jobDescription;
    }

    /// <summary>
    /// Uses the first non-blank value among the system's current display name, the stored
    /// TimeZoneDisplayName and the raw ID. A failed lookup is swallowed, so this method does not
    /// throw on an unknown ID.
    /// </summary>
    private string GetTimeZoneDisplayText()
    {
        string tzDisplayName = string.Empty;

        try
        {
            tzDisplayName = TimeZoneInfo.FindSystemTimeZoneById(TimeZoneID).DisplayName;
        }
        catch (Exception)
        {
        }

        if (String.IsNullOrWhiteSpace(tzDisplayName))
        {
            // fall back to the stored display name
            tzDisplayName = TimeZoneDisplayName;
        }

        if (String.IsNullOrWhiteSpace(tzDisplayName))
        {
            // workaround for when FindSystemTimeZoneById fails
            tzDisplayName = TimeZoneID;
        }

        return tzDisplayName;
    }

    public override string ToString()
    {
        // A disabled schedule shows only the disabled text, even when its fields are valid.
        if (!Enabled)
        {
            return SR.JobDisabled;
        }

        return ToDisplayString();
    }

    public bool IsValid
    {
        get
        {
            switch (Kind)
            {
                case ScheduleType.Once:
                    return Date.HasValue && !string.IsNullOrEmpty(TimeZoneID);

                case ScheduleType.Interval:
                    return Interval.HasValue && !string.IsNullOrEmpty(TimeZoneID);

                case ScheduleType.Daily:
                    return Time.HasValue && !string.IsNullOrEmpty(TimeZoneID);

                case ScheduleType.Weekly:
                    // Enum.IsDefined rejects values such as (DayOfWeek)9, which a cast from stored
                    // data could produce.
                    return DayOfWeek.HasValue
                        && Enum.IsDefined(typeof (DayOfWeek), DayOfWeek)
                        && Time.HasValue && !string.IsNullOrEmpty(TimeZoneID);
                
                case ScheduleType.Monthly:
                    bool dayOfWeekValid = (DayOfWeek == null) ||
                                          (DayOfWeek != null && Enum.IsDefined(typeof(DayOfWeek), DayOfWeek));
                    // Example: Friday with DayOfMonth 5 fails, because a weekday ordinal must be 1
                    // to 4. DayOfWeek null with DayOfMonth 31 passes, and both null means the last
                    // day of the month.
                    bool dayOfMonthValid = (DayOfMonth == null) ||
                                           (DayOfWeek == null && DayOfMonth >= 1 && DayOfMonth <= 31) ||
                                           (DayOfWeek != null && DayOfMonth >= 1 && DayOfMonth <= 4);
                    return Time.HasValue && !string.IsNullOrEmpty(TimeZoneID) && dayOfWeekValid && dayOfMonthValid;

                case ScheduleType.Unknown:
                default:
                    return false;
            }
        }
    }

    public string Serialize()
    {
        var doc = new PropertyBag();

        // Kind is stored as integer text and DayOfWeek as a nullable long, and Deserialize
        // reverses both casts. Renumbering ScheduleType would therefore misread saved schedules.
        doc.Write("Kind", ((int) Kind).ToString());
        doc.Write("DayOfMonth", DayOfMonth);
        doc.Write("DayOfWeek", (DayOfWeek != null) ? (long?) DayOfWeek : null);
        doc.Write("TimeZone", TimeZoneID);
        doc.Write("TimeZoneDisplayName", TimeZoneDisplayName);
        doc.Write("Interval", Interval);
        doc.Write("Time", Time);
        doc.Write("Date", Date);
        doc.Write("Enabled", Enabled);
        doc.Write("StartDateUtc", StartDateUtc);

        return doc.Serialize();
    }

    public static JobSchedule Deserialize(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return null;
        }

        var doc = PropertyBag.Deserialize(str);

        JobSchedule job = new JobSchedule();

        // int.Parse throws if the stored Kind text is null or not numeric; the other fields are
        // read as nullable values.
        job.Kind = (ScheduleType) int.Parse(doc.ReadString("Kind"));
        job.DayOfWeek = (DayOfWeek?) doc.ReadInt64("DayOfWeek");
        job.DayOfMonth = doc.ReadInt32("DayOfMonth");
        job.TimeZoneID = doc.ReadString("TimeZone");
        job.TimeZoneDisplayName = doc.ReadString("TimeZoneDisplayName");
        job.Interval = doc.ReadInt32("Interval");
        job.Time = doc.ReadTimeSpan("Time");
        DateTime? jobDate = doc.ReadDateTime("Date");
        if (jobDate.HasValue)
        {
            job.Date = DateTime.SpecifyKind(jobDate.Value, DateTimeKind.Unspecified);
        }
        // Enabled and StartDateUtc are read with .Value, so both must be present in the stored
        // string; StartDateUtc is then tagged as UTC.
        job.Enabled = doc.ReadBoolean("Enabled").Value;
        job.StartDateUtc = DateTime.SpecifyKind(doc.ReadDateTime("StartDateUtc").Value, DateTimeKind.Utc);

        return job;
    }

    public void Serialize(System.IO.BinaryWriter writer)
    {
        // The signature comes before the PropertyBag text, and the binary Deserialize checks it
        // before reading that text.
        BinaryStreamHelper.WriteSignature(writer, "JobS1");
        writer.Write(Serialize());
    }

    public static JobSchedule Deserialize(System.IO.BinaryReader reader)
    {
        BinaryStreamHelper.RequireSignature(reader, "JobS1");
        return Deserialize(reader.ReadString());
    }

    #region Intervals related methods and variables

    /// <summary>
    ///     Provides interval values ranging from 5 minutes to 12 hours
    /// </summary>
    /// <returns>Sequence of intervals in minutes</returns>
    public static IEnumerable<int> ValidIntervals()
    {
        // The values are minutes in ascending order; FindNearestInterval depends on this because
        // it stops at the first value above its input.
        yield return 5;
        yield return 10;
        yield return 15;
        yield return 20;
        yield return 30;
        yield return 60;
        yield return 2*60;
        yield return 3*60;
        yield return 4*60;
        yield return 6*60;
        yield return 12*60;
    }

    /// <summary>
    ///     Find the nearest valid interval value
    /// </summary>
    /// <param name="interval">Interval in minutes</param>
    /// <returns>Valid interval nearest to <paramref name="interval"/></returns>
    public static int FindNearestInterval(int interval)
    {
        // Zero is only a first-pass marker and is replaced by the first valid interval before any
        // comparison. An input above 720 runs through the whole loop and returns 720.
        int prevInterval = 0;

        // walk through the list of valid intervals
        foreach (int validInterval in ValidIntervals())
        {
            if (prevInterval == 0)
            {
                // first run of the loop
                prevInterval = validInterval;
            }

            if (validInterval == interval)
            {
                // perfect match
                return validInterval;
            }

            if (validInterval > interval)
            {
                // adjacent interval found
                // use the one closest to the given input value
                return ((validInterval - interval) < (interval - prevInterval)) ? validInterval : prevInterval;
            }

            prevInterval = validInterval;
        }

        // given interval larger than biggest interval, so return the biggest interval
        return prevInterval;
    }

    /// <summary>
    ///     Provides interval strings for the UI
    /// </summary>
    /// <returns>Sequence of interval values as Tuple<int, string> where Item1 is the interval and Item2 is the display text.</returns>
    public static IEnumerable<Tuple<int, string>> GetIntervals()
    {
        foreach (int interval in ValidIntervals())
        {
            // Exactly 60 uses the singular hour text; larger whole-hour values are divided down,
            // so 180 shows as "3" plus the plural text.
            if (interval == 60)
            {
                yield return new Tuple<int, string>(interval, (interval/60) + " " + SR.JobIntervalHour);
            }
            else if (interval > 60)
            {
                if (interval % 60 == 0)
                {
                    // whole hours
                    yield return new Tuple<int, string>(interval, (interval/60) + " " + SR.JobIntervalHours);
                }
                else
                {
                    yield return new Tuple<int, string>(interval, interval + " " + SR.JobIntervalMinutes);
                }
            }
            else
            {
                // interval < 60
                yield return new Tuple<int, string>(interval, interval + " " + SR.JobIntervalMinutes);
            }
        }
    }

    /// <summary>
    ///     Get interval display text
    /// </summary>
    /// <param name="interval">Interval in minutes</param>
    /// <returns>Interval display text</returns>
    public static string GetIntervalAsString(int interval)
    {
        // Snapping first lets First find a match, because the snapped value comes from the same
        // ValidIntervals list; for example, 50 snaps to 60 and shows as one hour.
        interval = FindNearestInterval(interval);
        return GetIntervals().First(x => x.Item1 == interval).Item2;
    }

    #endregion
}

#endregion
