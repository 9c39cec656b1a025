/*
 * Carries a server status snapshot, date ranges and an id-to-name map as binary records. Each
 * record is written by a Serialize method and read back by a static Deserialize that consumes the
 * same fields in the same order. Every record begins with a signature string that the reader
 * checks through RequireSignature before reading any field. ServerStatus nests ServerDriveInfo
 * records and a MessageList inside its own layout. DateRange also resolves named ranges such as
 * ThisWeek into concrete start and end instants, for a given time zone or for the local clock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Property bag filled from one record. Its stream layout is defined only by the order of calls in
/// Serialize and Deserialize, so any added, removed or reordered property must change both methods
/// identically, or every later field is misread.
/// </summary>
sealed class ServerStatus
{
    /// <summary>
    /// Deserialize passes this same value to RequireSignature, so writer and reader must agree on
    /// it.
    /// </summary>
    public static readonly string Signature = "DASH9";

    private bool _serverInformationAvailable;
    public bool ServerInformationAvailable
    {
        get { return _serverInformationAvailable; }
        set { _serverInformationAvailable = value; }
    }

    private string _serverName;
    public string ServerName
    {
        get { return _serverName; }
        set { _serverName = value; }
    }

    private string _serverOperatingSystem;
    public string ServerOperatingSystem
    {
        get { return _serverOperatingSystem; }
        set { _serverOperatingSystem = value; }
    }

    private string _serverProcessor;
    public string ServerProcessor
    {
        get { return _serverProcessor; }
        set { _serverProcessor = value; }
    }

    private long _serverTotalPhysicalMemory;
    public long ServerTotalPhysicalMemory
    {
        get { return _serverTotalPhysicalMemory; }
        set { _serverTotalPhysicalMemory = value; }
    }

    /// <summary>
    /// May be null. Serialize writes null and an empty array alike as a count of 0, and Deserialize
    /// then leaves the property null.
    /// </summary>
    private ServerDriveInfo[] _serverDrives;
    public ServerDriveInfo[] ServerDrives
    {
        get { return _serverDrives; }
        set { _serverDrives = value; }
    }

    private string _serviceVersion;
    public string ServiceVersion
    {
        get { return _serviceVersion; }
        set { _serviceVersion = value; }
    }

    private string _serviceBitness;
    public string ServiceBitness
    {
        get { return _serviceBitness; }
        set { _serviceBitness = value; }
    }

    private DateTime _serviceBuildDate;
    public DateTime ServiceBuildDate
    {
        get { return _serviceBuildDate; }
        set { _serviceBuildDate = value; }
    }

    /// <summary>
    /// Serialize calls this list's own Serialize directly, so it must be set before the status is
    /// written.
    /// </summary>
    private MessageList _messages;
    public MessageList Messages
    {
        get { return _messages; }
        set { _messages = value; }
    }

    private long _archiveTotalMessageCount;
    public long ArchiveTotalMessageCount
    {
        get { return _archiveTotalMessageCount; }
        set { _archiveTotalMessageCount = value; }
    }

    private bool _archiveFileGroupInformationAvailable;
    public bool ArchiveFileGroupInformationAvailable
    {
        get { return _archiveFileGroupInformationAvailable; }
        set { _archiveFileGroupInformationAvailable = value; }
    }

    private int _archiveFileGroupCount;
    public int ArchiveFileGroupCount
    {
        get { return _archiveFileGroupCount; }
        set { _archiveFileGroupCount = value; }
    }

    private string _archiveCurrentFileGroupLocation;
    public string ArchiveCurrentFileGroupLocation
    {
        get { return _archiveCurrentFileGroupLocation; }
        set { _archiveCurrentFileGroupLocation = value; }
    }

    private int _complianceRetentionPoliciesCount;
    public int ComplianceRetentionPoliciesCount
    {
        get { return _complianceRetentionPoliciesCount; }
        set { _complianceRetentionPoliciesCount = value; }
    }

    private int _complianceRetentionPoliciesEnabledCount;
    public int ComplianceRetentionPoliciesEnabledCount
    {
        get { return _complianceRetentionPoliciesEnabledCount; }
        set { _complianceRetentionPoliciesEnabledCount = value; }
    }

    private int _complianceRetentionPoliciesAutomaticDeletionCount;
    public int ComplianceRetentionPoliciesAutomaticDeletionCount
    {
        get { return _complianceRetentionPoliciesAutomaticDeletionCount; }
        set { _complianceRetentionPoliciesAutomaticDeletionCount = value; }
    }

    private bool _complianceGlobalLegalHoldEnabled;
    public bool ComplianceGlobalLegalHoldEnabled
    {
        get { return _complianceGlobalLegalHoldEnabled; }
        set { _complianceGlobalLegalHoldEnabled = value; }
    }

    private bool _complianceAdminPreviewBlocked;
    public bool ComplianceAdminPreviewBlocked
    {
        get { return _complianceAdminPreviewBlocked; }
        set { _complianceAdminPreviewBlocked = value; }
    }

    private int _complianceAuditEventTypesTotal;
    public int ComplianceAuditEventTypesTotal
    {
        get { return _complianceAuditEventTypesTotal; }
        set { _complianceAuditEventTypesTotal = value; }
    }

    private int _complianceAuditEventTypesEnabled;
    public int ComplianceAuditEventTypesEnabled
    {
        get { return _complianceAuditEventTypesEnabled; }
        set { _complianceAuditEventTypesEnabled = value; }
    }

    private bool _complianceArchiveAdminAccessEnabled;
    public bool ComplianceArchiveAdminAccessEnabled
    {
        get { return _complianceArchiveAdminAccessEnabled; }
        set { _complianceArchiveAdminAccessEnabled = value; }
    }

    private bool _compliancePasswordPolicyEnabled;
    public bool CompliancePasswordPolicyEnabled
    {
        get { return _compliancePasswordPolicyEnabled; }
        set { _compliancePasswordPolicyEnabled = value; }
    }

    private int _activityLoggedOnUserCount;
    public int ActivityLoggedOnUserCount
    {
        get { return _activityLoggedOnUserCount; }
        set { _activityLoggedOnUserCount = value; }
    }

    private int _userCount;
    public int UserCount
    {
        get { return _userCount; }
        set { _userCount = value; }
    }

    /// <summary>
    /// Written through MSWriteVInt32 as the enum's int value and cast back on read, so streams hold
    /// numbers, not member names.
    /// </summary>
    private ContractExtensionAnswer _updateAvailable;
    public ContractExtensionAnswer UpdateAvailable
    {
        get { return _updateAvailable; }
        set { _updateAvailable = value; }
    }

    private string _updateVersion;
    public string UpdateVersion
    {
        get { return _updateVersion; }
        set { _updateVersion = value; }
    }

    private DateTime _updateBuildDate;
    public DateTime UpdateBuildDate
    {
        get { return _updateBuildDate; }
        set { _updateBuildDate = value; }
    }

    private string _updateDownloadUrl;
    public string UpdateDownloadUrl
    {
        get { return _updateDownloadUrl; }
        set { _updateDownloadUrl = value; }
    }

    private string _updateChangelogUrl;
    public string UpdateChangelogUrl
    {
        get { return _updateChangelogUrl; }
        set { _updateChangelogUrl = value; }
    }

    private string _updateNoticesUrl;
    public string UpdateNoticesUrl
    {
        get { return _updateNoticesUrl; }
        set { _updateNoticesUrl = value; }
    }

    private string _updateWebsiteUrl;
    public string UpdateWebsiteUrl
    {
        get { return _updateWebsiteUrl; }
        set { _updateWebsiteUrl = value; }
    }

    /// <summary>
    /// Writes the signature, then the fields in groups: server, service, messages, archive,
    /// compliance, activity and update details. Booleans, ints and longs use BinaryWriter's
    /// fixed-size writes of 1, 4 and 8 bytes. Strings and dates go through BinaryWriteHelper.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
        BinaryStreamHelper.WriteSignature(writer, Signature);

        writer.Write(this.ServerInformationAvailable);
        BinaryWriteHelper.MSWriteString(writer, this.ServerName);
        BinaryWriteHelper.MSWriteString(writer, this.ServerOperatingSystem);
        BinaryWriteHelper.MSWriteString(writer, this.ServerProcessor);
        writer.Write(this.ServerTotalPhysicalMemory);
        // A null drive array is encoded as count 0, so the reader always finds an int32 count at
        // this point.
        if (this.ServerDrives != null)
        {
            writer.Write(this.ServerDrives.Length);
            for (int i = 0; i < this.ServerDrives.Length; ++i)
            {
                // Each drive record carries its own signature, nested inside this record.
                this.ServerDrives[i].Serialize(writer);
            }
        }
        else
        {
            writer.Write((int)0);
        }
        BinaryWriteHelper.MSWriteString(writer, this.ServiceVersion);
        BinaryWriteHelper.MSWriteString(writer, this.ServiceBitness);
        BinaryWriteHelper.MSWriteDateTimeUtc(writer, this.ServiceBuildDate);
        // The message list is embedded here in its own format. Everything after it is readable
        // only once MessageList.Deserialize has consumed exactly what this call wrote.
        this.Messages.Serialize(writer);

        writer.Write(this.ArchiveTotalMessageCount);
        writer.Write(this.ArchiveFileGroupInformationAvailable);
        writer.Write(this.ArchiveFileGroupCount);
        BinaryWriteHelper.MSWriteString(writer, this.ArchiveCurrentFileGroupLocation);

        writer.Write(this.ComplianceRetentionPoliciesCount);
        writer.Write(this.ComplianceRetentionPoliciesEnabledCount);
        writer.Write(this.ComplianceRetentionPoliciesAutomaticDeletionCount);
        writer.Write(this.ComplianceGlobalLegalHoldEnabled);
        writer.Write(this.ComplianceAdminPreviewBlocked);
        writer.Write(this.ComplianceAuditEventTypesTotal);
        writer.Write(this.ComplianceAuditEventTypesEnabled);
        writer.Write(this.ComplianceArchiveAdminAccessEnabled);
        writer.Write(this.CompliancePasswordPolicyEnabled);

        writer.Write(this.ActivityLoggedOnUserCount);
        writer.Write(this.UserCount);

        // The enum is cast to int before writing, and Deserialize casts the number back. Stored
        // numbers therefore map to whichever member has that value.
        BinaryWriteHelper.MSWriteVInt32(writer, (int)this.UpdateAvailable);
        BinaryWriteHelper.MSWriteString(writer, this.UpdateVersion);
        BinaryWriteHelper.MSWriteDateTimeUtc(writer, this.UpdateBuildDate);
        BinaryWriteHelper.MSWriteString(writer, this.UpdateDownloadUrl);
        BinaryWriteHelper.MSWriteString(writer, this.UpdateChangelogUrl);
        BinaryWriteHelper.MSWriteString(writer, this.UpdateNoticesUrl);
        BinaryWriteHelper.MSWriteString(writer, this.UpdateWebsiteUrl);
    }

    /// <summary>
    /// Mirrors Serialize call for call on a new instance, checking the signature before any field.
    /// The direct BinaryReader reads throw EndOfStreamException if the stream ends early.
    /// </summary>
    public static ServerStatus Deserialize(BinaryReader reader)
    {
        BinaryStreamHelper.RequireSignature(reader, Signature);

        ServerStatus r = new ServerStatus();
        r.ServerInformationAvailable = reader.ReadBoolean();
        r.ServerName = BinaryReadHelper.MSReadString(reader);
        r.ServerOperatingSystem = BinaryReadHelper.MSReadString(reader);
        r.ServerProcessor = BinaryReadHelper.MSReadString(reader);
        r.ServerTotalPhysicalMemory = reader.ReadInt64();
        // Drive count. Zero or a negative number leaves ServerDrives null instead of allocating an
        // array, so an empty array written by Serialize comes back as null.
        int di = reader.ReadInt32();
        if (di > 0)
        {
            r.ServerDrives = new ServerDriveInfo[di];
            for (int i = 0; i < r.ServerDrives.Length; ++i)
            {
                r.ServerDrives[i] = ServerDriveInfo.Deserialize(reader);
            }
        }
        r.ServiceVersion = BinaryReadHelper.MSReadString(reader);
        r.ServiceBitness = BinaryReadHelper.MSReadString(reader);
        r.ServiceBuildDate = BinaryReadHelper.MSReadDateTimeUtc(reader);
        r.Messages = MessageList.Deserialize(reader);

        r.ArchiveTotalMessageCount = reader.ReadInt64();
        r.ArchiveFileGroupInformationAvailable = reader.ReadBoolean();
        r.ArchiveFileGroupCount = reader.ReadInt32();
        r.ArchiveCurrentFileGroupLocation = BinaryReadHelper.MSReadString(reader);

        r.ComplianceRetentionPoliciesCount = reader.ReadInt32();
        r.ComplianceRetentionPoliciesEnabledCount = reader.ReadInt32();
        r.ComplianceRetentionPoliciesAutomaticDeletionCount = reader.ReadInt32();
        r.ComplianceGlobalLegalHoldEnabled = reader.ReadBoolean();
        r.ComplianceAdminPreviewBlocked = reader.ReadBoolean();
        r.ComplianceAuditEventTypesTotal = reader.ReadInt32();
        r.ComplianceAuditEventTypesEnabled = reader.ReadInt32();
        r.ComplianceArchiveAdminAccessEnabled = reader.ReadBoolean();
        r.CompliancePasswordPolicyEnabled = reader.ReadBoolean();

        r.ActivityLoggedOnUserCount = reader.ReadInt32();
        r.UserCount = reader.ReadInt32();

        // The int is cast without a range check, so a number with no matching member still becomes
        // a ContractExtensionAnswer value.
        r.UpdateAvailable = (ContractExtensionAnswer)BinaryReadHelper.MSReadVInt32(reader);
        r.UpdateVersion = BinaryReadHelper.MSReadString(reader);
        r.UpdateBuildDate = BinaryReadHelper.MSReadDateTimeUtc(reader);
        r.UpdateDownloadUrl = BinaryReadHelper.MSReadString(reader);
        r.UpdateChangelogUrl = BinaryReadHelper.MSReadString(reader);
        r.UpdateNoticesUrl = BinaryReadHelper.MSReadString(reader);
        r.UpdateWebsiteUrl = BinaryReadHelper.MSReadString(reader);

        return r;
    }
}

/// <summary>
/// One drive's name, letter and space figures, stored as its own signed record inside ServerStatus.
/// </summary>
sealed class ServerDriveInfo
{
    private string _name;
    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }

    private string _driveLetter;
    public string DriveLetter
    {
        get { return _driveLetter; }
        set { _driveLetter = value; }
    }

    private long _totalFreeSpace;
    public long TotalFreeSpace
    {
        get { return _totalFreeSpace; }
        set { _totalFreeSpace = value; }
    }

    private long _totalSize;
    public long TotalSize
    {
        get { return _totalSize; }
        set { _totalSize = value; }
    }

    /// <summary>
    /// Writes the backing fields directly: two strings through BinaryWriteHelper, then free space
    /// and total size as 8-byte longs, in the order Deserialize reads them.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
        BinaryStreamHelper.WriteSignature(writer, "DSDI2");

        BinaryWriteHelper.MSWriteString(writer, this._name);
        BinaryWriteHelper.MSWriteString(writer, this._driveLetter);
        writer.Write(this._totalFreeSpace);
        writer.Write(this._totalSize);
    }

    /// <summary>
    /// Requires the same literal signature that Serialize writes, then fills the backing fields in
    /// identical order.
    /// </summary>
    public static ServerDriveInfo Deserialize(BinaryReader reader)
    {
        BinaryStreamHelper.RequireSignature(reader, "DSDI2");

        ServerDriveInfo r = new ServerDriveInfo();
        r._name = BinaryReadHelper.MSReadString(reader);
        r._driveLetter = BinaryReadHelper.MSReadString(reader);
        r._totalFreeSpace = reader.ReadInt64();
        r._totalSize = reader.ReadInt64();
        return r;
    }
}

/// <summary>
/// Either a named relative range or a Custom range with an inclusive start and an exclusive end.
/// The Eval methods turn a named range into a Custom one with concrete bounds. Custom is the only
/// form whose FromIncluding and ToExcluding can be read.
/// </summary>
internal struct DateRange
{
    /// <summary>
    /// Types a named range may be built from. Custom is absent, so a Custom range can only come
    /// from the two-bound constructor. The OlderThan and NotOlderThan types are rejected entirely.
    /// </summary>
    private static readonly RalviRio.Common.Types.DateRangeType[] validDateRangeTypes =
        {
            RalviRio.Common.Types.DateRangeType.NotSpecified,
            RalviRio.Common.Types.DateRangeType.Today,
            RalviRio.Common.Types.DateRangeType.Yesterday,
            RalviRio.Common.Types.DateRangeType.ThisWeek,
            RalviRio.Common.Types.DateRangeType.LastWeek,
            RalviRio.Common.Types.DateRangeType.ThisMonth,
            RalviRio.Common.Types.DateRangeType.LastMonth,
            RalviRio.Common.Types.DateRangeType.ThisYear,
            RalviRio.Common.Types.DateRangeType.LastYear,
        };

    /// <summary>
    /// Shared default instance; both Eval methods return a NotSpecified range unchanged, because it
    /// has no bounds.
    /// </summary>
    public static readonly DateRange NotSpecified = new DateRange(RalviRio.Common.Types.DateRangeType.NotSpecified);

    private const string serializationSignature = "DRNG1";

    private RalviRio.Common.Types.DateRangeType _type;
    /// <summary>
    /// Set only for Custom. For named types both bounds stay DateTime.MinValue, and the property
    /// getters refuse to expose them.
    /// </summary>
    private DateTime _customFromIncluding;
    private DateTime _customToExcluding;

    /// <summary>
    /// Rejects any type outside validDateRangeTypes with ArgumentOutOfRangeException, including
    /// Custom, which needs explicit bounds.
    /// </summary>
    public DateRange(RalviRio.Common.Types.DateRangeType type)
    {
        if (ArrayExtensions.IndexOf(validDateRangeTypes, type) == -1)
        {
            throw new ArgumentOutOfRangeException(nameof(type));
        }
        _type = type;
        _customFromIncluding = DateTime.MinValue;
        _customToExcluding = DateTime.MinValue;
    }

    /// <summary>
    /// Builds a Custom range. Both bounds must carry Utc or Local kind, because Eval converts them
    /// with ToUniversalTime or ToLocalTime, which act on the kind.
    /// </summary>
    public DateRange(DateTime fromIncluding, DateTime toExcluding)
    {
        if (fromIncluding.Kind == DateTimeKind.Unspecified)
        {
            throw new ArgumentOutOfRangeException("from");
        }
        if (toExcluding.Kind == DateTimeKind.Unspecified)
        {
            throw new ArgumentOutOfRangeException("to");
        }
        _type = RalviRio.Common.Types.DateRangeType.Custom;
        _customFromIncluding = fromIncluding;
        _customToExcluding = toExcluding;
    }

    public RalviRio.Common.Types.DateRangeType Type => _type;

    /// <summary>
    /// Throws for anything but Custom; call Eval first to obtain a Custom range with concrete
    /// bounds.
    /// </summary>
    public DateTime FromIncluding
    {
        get
        {
            if (_type != RalviRio.Common.Types.DateRangeType.Custom)
            {
                throw new InvalidOperationException();
            }
            return _customFromIncluding;
        }
    }

    public DateTime ToExcluding
    {
        get
        {
            if (_type != RalviRio.Common.Types.DateRangeType.Custom)
            {
                throw new InvalidOperationException();
            }
            return _customToExcluding;
        }
    }

    /// <summary>
    /// Evaluates against the current UTC instant; the private overload takes that instant as a
    /// parameter.
    /// </summary>
    public DateRange Eval(TimeZoneInfo timeZoneInfo)
    {
        return this.Eval(timeZoneInfo, DateTime.UtcNow);
    }

    /// <summary>
    /// For named types, takes the calendar day in the given zone, builds the bounds as wall-clock
    /// dates there, then converts them to UTC. For example, in a zone two hours ahead of UTC,
    /// ThisWeek starts at 22:00 UTC on the Sunday before.
    /// </summary>
    private DateRange Eval(TimeZoneInfo timeZoneInfo, DateTime utcNow)
    {
        if (_type == RalviRio.Common.Types.DateRangeType.NotSpecified)
        {
            return this;
        }

        // The date is forced to Unspecified kind so that ConvertTimeToUtc below reads the bounds
        // as wall-clock time in timeZoneInfo, not in the machine's zone.
        var todayLocal = DateTime.SpecifyKind(TimeZoneInfo.ConvertTimeFromUtc(utcNow, timeZoneInfo).Date, DateTimeKind.Unspecified);
        InternalEval(todayLocal, out var fromIncluding, out var toExcluding);

        // Custom bounds already carry Utc or Local kind, so they are converted by their own kind.
        if (_type == RalviRio.Common.Types.DateRangeType.Custom)
        {
            return new DateRange(fromIncluding.ToUniversalTime(), toExcluding.ToUniversalTime());
        }

        // Conversion comes after InternalEval, so that day, month and year steps are taken on
        // local calendar dates before shifting to UTC.
        fromIncluding = TimeZoneInfo.ConvertTimeToUtc(fromIncluding, timeZoneInfo);
        toExcluding = TimeZoneInfo.ConvertTimeToUtc(toExcluding, timeZoneInfo);

        return new DateRange(
            fromIncluding,
            toExcluding);
    }

    /// <summary>
    /// Evaluates against the machine's local date. Named bounds carry Local kind from DateTime.Now
    /// and are returned either converted to UTC or kept local. Custom bounds are converted from
    /// whichever kind they hold.
    /// </summary>
    public DateRange Eval(bool utc)
    {
        if (_type == RalviRio.Common.Types.DateRangeType.NotSpecified)
        {
            return this;
        }

        var todayLocal = DateTime.Now.Date;
        InternalEval(todayLocal, out var fromIncluding, out var toExcluding);

        return utc
            ? new DateRange(fromIncluding.ToUniversalTime(), toExcluding.ToUniversalTime())
            : new DateRange(fromIncluding.ToLocalTime(), toExcluding.ToLocalTime());
    }

    /// <summary>
    /// Fills half-open bounds for every type except NotSpecified, which both callers return early
    /// for. The bounds keep todayLocal's kind, because AddDays, AddMonths and AddYears preserve it.
    /// </summary>
    private void InternalEval(DateTime todayLocal, out DateTime fromIncluding, out DateTime toExcluding)
    {
        switch (_type)
        {
            case RalviRio.Common.Types.DateRangeType.Today:
                fromIncluding = todayLocal;
                toExcluding = fromIncluding.AddDays(1);
                break;
            case RalviRio.Common.Types.DateRangeType.Yesterday:
                fromIncluding = todayLocal.AddDays(-1);
                toExcluding = fromIncluding.AddDays(1);
                break;
            case RalviRio.Common.Types.DateRangeType.ThisWeek:
                fromIncluding = GetBeginningOfWeek(todayLocal);
                toExcluding = fromIncluding.AddDays(7);
                break;
            case RalviRio.Common.Types.DateRangeType.LastWeek:
                fromIncluding = GetBeginningOfWeek(todayLocal).AddDays(-7);
                toExcluding = fromIncluding.AddDays(7);
                break;
            case RalviRio.Common.Types.DateRangeType.ThisMonth:
                // Moves back Day minus 1 days to the 1st; on the 17th that is 16 days back.
                // AddMonths(1) then gives the 1st of the next month, whatever the month's length.
                fromIncluding = todayLocal.AddDays(-todayLocal.Day + 1);
                toExcluding = fromIncluding.AddMonths(1);
                break;
            case RalviRio.Common.Types.DateRangeType.LastMonth:
                // Starts from the 1st of this month and steps back one month, so the start stays
                // on the 1st even when the previous month is shorter.
                fromIncluding = todayLocal.AddDays(-todayLocal.Day + 1).AddMonths(-1);
                toExcluding = fromIncluding.AddMonths(1);
                break;
            case RalviRio.Common.Types.DateRangeType.ThisYear:
                // On DayOfYear 45 this moves back 44 days to the year's first day. AddYears(1)
                // then lands on the next year's first day, so leap years need no special case.
                fromIncluding = todayLocal.AddDays(-todayLocal.DayOfYear + 1);
                toExcluding = fromIncluding.AddYears(1);
                break;
            case RalviRio.Common.Types.DateRangeType.LastYear:
                fromIncluding = todayLocal.AddDays(-todayLocal.DayOfYear + 1).AddYears(-1);
                toExcluding = fromIncluding.AddYears(1);
                break;
            case RalviRio.Common.Types.DateRangeType.Custom:
                fromIncluding = _customFromIncluding;
                toExcluding = _customToExcluding;
                break;
            default:
                throw new InvalidOperationException("Unsupported DateRangeType");
        }
    }

    /// <summary>
    /// Weeks start on Monday; a Sunday steps back 6 days, so it belongs to the week that began the
    /// previous Monday.
    /// </summary>
    private static DateTime GetBeginningOfWeek(DateTime today)
    {
        switch (today.DayOfWeek)
        {
            case DayOfWeek.Monday:
                return today;
            case DayOfWeek.Tuesday:
                return today.AddDays(-1);
            case DayOfWeek.Wednesday:
                return today.AddDays(-2);
            case DayOfWeek.Thursday:
                return today.AddDays(-3);
            case DayOfWeek.Friday:
                return today.AddDays(-4);
            case DayOfWeek.Saturday:
                return today.AddDays(-5);
            case DayOfWeek.Sunday:
                return today.AddDays(-6);
            default:
                return today;
        }
    }

    /// <summary>
    /// Custom text shows the last included day by subtracting one day from the exclusive end. A
    /// range from the 1st of one month to the 1st of the next reads as the 1st to the last day of
    /// the first month, in the current culture's short date format.
    /// </summary>
    public override string ToString()
    {
        if (_type == RalviRio.Common.Types.DateRangeType.Custom)
        {
            return
                DateRangeHelper.Format(_type) +
                ": " +
                _customFromIncluding.ToShortDateString() +
                " " + RalviRio.Common.Types.DateRangeSR.DateRange_To + " " +
                _customToExcluding.AddDays(-1).ToShortDateString();
        }
        return DateRangeHelper.Format(_type);
    }

    /// <summary>
    /// Writes the type as an int32 and, only for Custom, the two bounds. Named types store no
    /// dates, since Eval recomputes them.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
        BinaryStreamHelper.WriteSignature(writer, serializationSignature);
        writer.Write((int)_type);
        if (_type == RalviRio.Common.Types.DateRangeType.Custom)
        {
            BinaryWriteHelper.MSWriteDateTimeUtc(writer, _customFromIncluding);
            BinaryWriteHelper.MSWriteDateTimeUtc(writer, _customToExcluding);
        }
    }

    /// <summary>
    /// Reads the bounds only for Custom. Every other value goes through the named-range
    /// constructor, so a stored type outside validDateRangeTypes throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static DateRange Deserialize(BinaryReader reader)
    {
        BinaryStreamHelper.RequireSignature(reader, serializationSignature);
        RalviRio.Common.Types.DateRangeType type = (RalviRio.Common.Types.DateRangeType)reader.ReadInt32();
        if (type == RalviRio.Common.Types.DateRangeType.Custom)
        {
            var from = BinaryReadHelper.MSReadDateTimeUtc(reader);
            var to = BinaryReadHelper.MSReadDateTimeUtc(reader);
            return new DateRange(from, to);
        }
        return new DateRange(type);
    }

    /// <summary>
    /// Same resource text that ToString places between the two Custom dates.
    /// </summary>
    public static string GetToText()
    {
        return RalviRio.Common.Types.DateRangeSR.DateRange_To;
    }
}

/// <summary>
/// Map from long ids to strings with its own binary form: a signature, a count, then each key and
/// value in the dictionary's enumeration order.
/// </summary>
sealed class LongStringDictionary : Dictionary<long, string>
{
    public void Serialize(BinaryWriter writer)
    {
        BinaryStreamHelper.WriteSignature(writer, "Dictionary<long, string>");
        BinaryStreamHelper.WriteVInt32(writer, this.Count);
        foreach (var id in this.Keys)
        {
            BinaryStreamHelper.WriteVInt64(writer, id);
            BinaryStreamHelper.WriteString(writer, this[id]);
        }
    }

    /// <summary>
    /// Assigns through the indexer, so a key repeated in the stream keeps its last value instead of
    /// throwing as Add would. A count of 0 yields an empty dictionary.
    /// </summary>
    public static LongStringDictionary Deserialize(BinaryReader reader)
    {
        BinaryStreamHelper.RequireSignature(reader, "Dictionary<long, string>");

        int num = BinaryStreamHelper.ReadVInt32(reader);
        var result = new LongStringDictionary();
        for (int i = 0; i < num; i++)
        {
            var id = BinaryStreamHelper.ReadVInt64(reader);
            var name = BinaryStreamHelper.ReadString(reader);
            result[id] = name;
        }

        return result;
    }
}
