/*
 * Defines the data types this add-in exchanges with a server API and stores in binary form: a
 * message search request built from search criteria, session and audit records, an API call
 * status, an instance status and a scheduled job. JSON shapes come from Newtonsoft attributes with
 * opt-in serialization, so only members marked with JsonProperty appear in the JSON. Binary forms
 * come in two styles. One writes a signature string and then each field in a fixed order, and
 * Deserialize reads them back in that same order. The other hands the whole object to
 * BinarySerializer under a type-name tag. AuditEventRegistry builds a lookup, once in its static
 * constructor, from each AuditEventType member to the AuditEventAttribute declared on it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using RalviRio.Common.WorkerFramework;
using RalviRio.Core;

/// <summary>
/// Request body for a message search; with opt-in serialization, each JsonProperty setting decides
/// whether an unset value is left out of the JSON or sent.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
internal sealed class MessageSearchRequest
{
    /// <summary>
    /// Left out of the JSON when null, so an absent query and an empty string reach the server
    /// differently.
    /// </summary>
    [JsonProperty("query", NullValueHandling = NullValueHandling.Ignore)]
    public string Query;

    /// <summary>
    /// The include flags are plain bools with no ignore setting, so false is always sent
    /// explicitly.
    /// </summary>
    [JsonProperty("includeSubject")]
    public bool QuerySubject;

    [JsonProperty("includeFromOrTo")]
    public bool QueryFromToCcBcc;

    [JsonProperty("includeBody")]
    public bool QueryMessageBody;
    
    [JsonProperty("includeAttachments")]
    public bool QueryAttachments;
    
    [JsonProperty("includeAttachmentContent")]
    public bool QueryAttachmentContents;
    
    [JsonProperty("from", NullValueHandling = NullValueHandling.Ignore)]
    public string From;
    
    [JsonProperty("to", NullValueHandling = NullValueHandling.Ignore)]
    public string To;

    private string _tzid;

    [JsonProperty("timeZoneId", NullValueHandling = NullValueHandling.Ignore)]
    public string TimeZoneId
    {
        get { return _tzid; }
        set { _tzid = value; }
    }

    /// <summary>
    /// DefaultValueHandling.Ignore drops the key when the enum holds its zero value.
    /// </summary>
    [JsonProperty("dateRange", DefaultValueHandling = DefaultValueHandling.Ignore)]
    [JsonConverter(typeof(DateIntervalJsonConverter))]
    public RalviRio.Common.Types.DateRangeType DateRange;

    /// <summary>
    /// Stays null, and so is not sent, unless the criteria carried a date other than
    /// DateTime.MinValue.
    /// </summary>
    [JsonProperty("dateFrom", NullValueHandling = NullValueHandling.Ignore)]
    public DateTime? DateRangeFrom;

    [JsonProperty("dateTo", NullValueHandling = NullValueHandling.Ignore)]
    public DateTime? DateRangeTo;

    private RalviRio.Common.Types.DateInterval _intervalUnit;

    [JsonProperty("dateInterval", DefaultValueHandling = DefaultValueHandling.Ignore)]
    [JsonConverter(typeof(DateIntervalJsonConverter))]
    public RalviRio.Common.Types.DateInterval DateInterval
    {
        get { return _intervalUnit; }
        set { _intervalUnit = value; }
    }

    private int? _intervalValue;

    /// <summary>
    /// For a nullable int the default is null, so the key is dropped only when no count was given;
    /// zero is still sent.
    /// </summary>
    [JsonProperty("intervalCount", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public int? IntervalCount
    {
        get { return _intervalValue; }
        set { _intervalValue = value; }
    }

    /// <summary>
    /// Archive date fields mirror the message date fields above, with the same omission rules.
    /// </summary>
    [JsonProperty("archiveDateRange", DefaultValueHandling = DefaultValueHandling.Ignore)]
    [JsonConverter(typeof(DateIntervalJsonConverter))]
    public RalviRio.Common.Types.DateRangeType ArchiveDateRange;

    [JsonProperty("archiveDateFrom", NullValueHandling = NullValueHandling.Ignore)]
    public DateTime? ArchiveDateRangeFrom;

    [JsonProperty("archiveDateTo", NullValueHandling = NullValueHandling.Ignore)]
    public DateTime? ArchiveDateRangeTo;

    private RalviRio.Common.Types.DateInterval _archiveIntervalUnit;

    [JsonProperty("archiveDateInterval", DefaultValueHandling = DefaultValueHandling.Ignore)]
    [JsonConverter(typeof(DateIntervalJsonConverter))]
    public RalviRio.Common.Types.DateInterval ArchiveDateInterval
    {
        get { return _archiveIntervalUnit; }
        set { _archiveIntervalUnit = value; }
    }

    private int? _archiveIntervalValue;

    [JsonProperty("archiveDateIntervalCount", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public int? ArchiveDateIntervalCount
    {
        get { return _archiveIntervalValue; }
        set { _archiveIntervalValue = value; }
    }

    /// <summary>
    /// Nullable so that both true and false can be sent, while null leaves the key out.
    /// </summary>
    [JsonProperty("hasAttachments", NullValueHandling = NullValueHandling.Ignore)]
    public bool? HasAttachments;

    /// <summary>
    /// Left out when Priority is NotSpecified, because that member has the value 0.
    /// </summary>
    [JsonProperty("priority", DefaultValueHandling = DefaultValueHandling.Ignore)]
    [JsonConverter(typeof(DateIntervalJsonConverter))]
    public SearchPriority Priority;

    [JsonProperty("sizeMin", NullValueHandling = NullValueHandling.Ignore)]
    public long? SizeMin;

    [JsonProperty("sizeMax", NullValueHandling = NullValueHandling.Ignore)]
    public long? SizeMax;

    [JsonProperty("folder", NullValueHandling = NullValueHandling.Ignore)]
    public string Folder;

    [JsonProperty("recursive", NullValueHandling = NullValueHandling.Ignore)]
    public bool? FolderRecurse;

    [JsonProperty("fileGroupId", NullValueHandling = NullValueHandling.Ignore)]
    public int? FileGroupID;

    /// <summary>
    /// Parameterless constructor for building a request field by field or for JSON deserialization.
    /// </summary>
    public MessageSearchRequest()
    { }

    /// <summary>
    /// Copies every criterion; criteria must not be null, because the first member access would
    /// throw NullReferenceException.
    /// </summary>
    public MessageSearchRequest(RalviRio.Common.Types.MessageSearchCriteria criteria)
    {
        Query                     = criteria.Query;
        QueryAttachmentContents   = criteria.QueryAttachmentContents;
        QueryAttachments          = criteria.QueryAttachments;
        QueryFromToCcBcc          = criteria.QueryFromToCcBcc;
        QueryMessageBody          = criteria.QueryMessageBody;
        QuerySubject              = criteria.QuerySubject;
        From                      = criteria.From;
        To                        = criteria.To;
        // DateRangeHelper.Convert maps the criteria's range value to the DateRangeType used on the
        // wire.
        DateRange                 = DateRangeHelper.Convert(criteria.DateRange);
        // DateTime.MinValue is treated as "no date": for example, criteria.DateRangeFrom ==
        // DateTime.MinValue leaves DateRangeFrom null, so "dateFrom" is not sent.
        if (criteria.DateRangeFrom != DateTime.MinValue)
            DateRangeFrom = criteria.DateRangeFrom;
        if (criteria.DateRangeTo != DateTime.MinValue)
            DateRangeTo = criteria.DateRangeTo;
        DateInterval              = criteria.DateInterval;
        IntervalCount             = criteria.IntervalCount;
        ArchiveDateRange          = DateRangeHelper.Convert(criteria.ArchiveDateRange);
        if (criteria.ArchiveDateRangeFrom != DateTime.MinValue)
            ArchiveDateRangeFrom = criteria.ArchiveDateRangeFrom;
        if (criteria.ArchiveDateRangeTo != DateTime.MinValue)
            ArchiveDateRangeTo = criteria.ArchiveDateRangeTo;
        ArchiveDateInterval       = criteria.ArchiveDateInterval;
        ArchiveDateIntervalCount  = criteria.ArchiveDateIntervalCount;
        HasAttachments            = criteria.HasAttachments;
        // The cast keeps the numeric value, so the criteria's priority numbers must line up with 0
        // to 3 here; any other number passes through unchanged.
        Priority                  = (SearchPriority)criteria.Priority;
        SizeMin                   = criteria.SizeMin;
        SizeMax                   = criteria.SizeMax;
        Folder                    = criteria.Folder;
        FolderRecurse             = criteria.FolderRecurse;
        FileGroupID               = criteria.FileGroupID;
    }

    /// <summary>
    /// Nested enum whose StringValue attributes hold the text form of each priority level.
    /// </summary>
    public enum SearchPriority
    {
        [StringValue("notSpecified")]
        NotSpecified = 0,

        [StringValue("low")]
        Low = 1,

        [StringValue("normal")]
        Normal = 2,

        [StringValue("high")]
        High = 3,
    }
}

/// <summary>
/// Session record kept in binary form; its properties have no extra logic.
/// </summary>
internal sealed class SessionState
{
    private string _userName;
    private DateTime _lastAccessTimeUTC;
    private string _machineName;
    private string _userAgent;
    private string _ipAddress;
    private DateTime _createdUTC;

    public string UserName
    {
        get { return _userName; }
        set { _userName = value; }
    }

    public DateTime LastAccessTimeUtc
    {
        get { return _lastAccessTimeUTC; }
        set { _lastAccessTimeUTC = value; }
    }

    public string MachineName
    {
        get { return _machineName; }
        set { _machineName = value; }
    }

    public string UserAgent
    {
        get { return _userAgent; }
        set { _userAgent = value; }
    }

    public string IPAddress
    {
        get { return _ipAddress; }
        set { _ipAddress = value; }
    }

    public DateTime CreatedUtc
    {
        get { return _createdUTC; }
        set { _createdUTC = value; }
    }

    /// <summary>
    /// Writes the "ASES3" signature, then the six fields in a fixed order that Deserialize reads
    /// back. Changing the order or the set of fields changes the format, and data written earlier
    /// would no longer read back correctly under the same signature.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
        BinaryStreamHelper.WriteSignature(writer, "ASES3");
        BinaryStreamHelper.WriteString(writer, UserName);
        BinaryWriteHelper.MSWriteDateTimeUtc(writer, LastAccessTimeUtc);
        BinaryStreamHelper.WriteString(writer, MachineName);
        BinaryStreamHelper.WriteString(writer, UserAgent);
        BinaryStreamHelper.WriteString(writer, IPAddress);
        BinaryWriteHelper.MSWriteDateTimeUtc(writer, CreatedUtc);
    }

    /// <summary>
    /// Checks the "ASES3" signature, then reads the fields in exactly the order Serialize wrote
    /// them: the user name, last access time, machine name, user agent, IP address, and creation
    /// time.
    /// </summary>
    public static SessionState Deserialize(BinaryReader reader)
    {
        BinaryStreamHelper.RequireSignature(reader, "ASES3");

        SessionState session = new SessionState();
        
        session.UserName = BinaryStreamHelper.ReadString(reader);
        session.LastAccessTimeUtc = BinaryReadHelper.MSReadDateTimeUtc(reader);
        session.MachineName = BinaryStreamHelper.ReadString(reader);
        session.UserAgent = BinaryStreamHelper.ReadString(reader);
        session.IPAddress = BinaryStreamHelper.ReadString(reader);
        session.CreatedUtc = BinaryReadHelper.MSReadDateTimeUtc(reader);

        return session;
    }
}

/// <summary>
/// Error payload of an API response, with a message and details.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
internal sealed class ApiError
{
    private string _message;
    private string _details;

    [JsonProperty("message")]
    public string Message
    {
        get { return _message; }
        set { _message = value; }
    }

    [JsonProperty("details")]
    public string Details
    {
        get { return _details; }
        set { _details = value; }
    }
}

/// <summary>
/// Status object for an API call, covering a token, job status code, progress, text, result and log
/// output. Apart from antiXsrfToken, every property is written even when it is null.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
internal sealed class ApiCallStatus
{
    private ApiError _error;
    private string _token;
    private string _antiXsrfToken;
    private int? _statusVersion;
    private JobStatus? _statusCode;
    private int? _percentProgress;
    private string _statusText;
    /// <summary>
    /// Holds the result as raw JSON, so any shape the server returns is kept without a fixed type.
    /// </summary>
    private JToken _result;
    private string _logOutput;

    /// <summary>
    /// Delegates the binary form to BinarySerializer under the tag "ApiCallStatus"; Deserialize
    /// must use the same tag.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
        BinarySerializer.BinarySerialize<ApiCallStatus>(writer, "ApiCallStatus", this);
    }

    public static ApiCallStatus Deserialize(BinaryReader reader)
    {
        return BinarySerializer.BinaryDeserialize<ApiCallStatus>(reader, "ApiCallStatus");
    }

    [JsonProperty("error")]
    public ApiError Error
    {
        get { return _error; }
        set { _error = value; }
    }

    [JsonProperty("token")]
    public string Token
    {
        get { return _token; }
        set { _token = value; }
    }

    [JsonProperty("antiXsrfToken", NullValueHandling = NullValueHandling.Ignore)]
    public string AntiXsrfToken
    {
        get { return _antiXsrfToken; }
        set { _antiXsrfToken = value; }
    }

    [JsonProperty("statusVersion")]
    public int? StatusVersion
    {
        get { return _statusVersion; }
        set { _statusVersion = value; }
    }

    [JsonProperty("statusCode")]
    [JsonConverter(typeof(DateIntervalJsonConverter))]
    public JobStatus? StatusCode
    {
        get { return _statusCode; }
        set { _statusCode = value; }
    }

    [JsonProperty("percentProgress")]
    public int? PercentProgress
    {
        get { return _percentProgress; }
        set { _percentProgress = value; }
    }

    [JsonProperty("statusText")]
    public string StatusText
    {
        get { return _statusText; }
        set { _statusText = value; }
    }

    [JsonProperty("result")]
    public JToken Result
    {
        get { return _result; }
        set { _result = value; }
    }

    [JsonProperty("logOutput")]
    public string LogOutput
    {
        get { return _logOutput; }
        set { _logOutput = value; }
    }
}

/// <summary>
/// Immutable audit record: the fields are readonly and are set only by the constructor, including
/// when the record is rebuilt in Deserialize.
/// </summary>
internal sealed class AuditEvent
{
    private readonly DateTime _timestamp;
    private readonly string _eventType;
    private readonly string _userName;
    private readonly bool _success;
    private readonly string _properties;

    public AuditEvent(
        DateTime timestamp,
        string eventType,
        string userName,
        bool success,
        string properties)
    {
        _timestamp = timestamp;
        _eventType = eventType;
        _userName = userName;
        _success = success;
        _properties = properties;
    }

    public DateTime Timestamp
    {
        get { return _timestamp; }
    }

    public string EventType
    {
        get { return _eventType; }
    }

    public string UserName
    {
        get { return _userName; }
    }

    public bool Success
    {
        get { return _success; }
    }

    public string Properties
    {
        get { return _properties; }
    }

    /// <summary>
    /// Writes the "AUDE1" signature, then the timestamp, event type, user name, the success flag as
    /// one byte (BinaryWriter.Write(bool)), and the properties string, in that order.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
        BinaryStreamHelper.WriteSignature(writer, "AUDE1");
        BinaryWriteHelper.MSWriteDateTimeUtc(writer, _timestamp);
        BinaryWriteHelper.MSWriteString(writer, _eventType);
        BinaryWriteHelper.MSWriteString(writer, _userName);
        writer.Write(_success);
        BinaryWriteHelper.MSWriteString(writer, _properties);
    }

    /// <summary>
    /// Reads the fields in the same order Serialize wrote them, then builds the event through the
    /// constructor because the fields are readonly.
    /// </summary>
    public static AuditEvent Deserialize(BinaryReader reader)
    {
        BinaryStreamHelper.RequireSignature(reader, "AUDE1");

        DateTime timestamp = BinaryReadHelper.MSReadDateTimeUtc(reader);
        string eventType = BinaryReadHelper.MSReadString(reader);
        string userName = BinaryReadHelper.MSReadString(reader);
        bool success = reader.ReadBoolean();
        string properties = BinaryReadHelper.MSReadString(reader);

        return new AuditEvent(timestamp, eventType, userName, success, properties);
    }
}

/// <summary>
/// Metadata placed on AuditEventType members: the editions an event applies to, a resource key for
/// its description, and a locked flag.
/// </summary>
internal sealed class AuditEventAttribute : Attribute
{
    private EditionFlags _usage;
    private string _descriptionKey;
    private bool _isEnabledLocked;

    public AuditEventAttribute(EditionFlags usage,
        string descriptionKey)
    {
        Usage = usage;
        DescriptionKey = descriptionKey;
        // IsEnabledLocked starts false; a usage site can set it to true through a named argument
        // on the attribute.
        IsEnabledLocked = false;
    }

    public EditionFlags Usage
    {
        get { return _usage; }
        set { _usage = value; }
    }

    public string DescriptionKey
    {
        get { return _descriptionKey; }
        set { _descriptionKey = value; }
    }

    /// <summary>
    /// Looks up the description inside the scope returned by LocaleScope.UseLocale("en-US"). The
    /// scope is disposed as soon as the string is returned. ResourceManager.GetString returns null
    /// for an unknown key.
    /// </summary>
    public string DescriptionEN
    {
        get
        {
            using (LocaleScope.UseLocale("en-US"))
            {
                return RalviRio.Common.Types.AuditEventTypeSR.ResourceManager.GetString(DescriptionKey);
            }
        }
    }

    /// <summary>
    /// Same lookup under the current UI culture, which ResourceManager.GetString uses when no
    /// culture is passed.
    /// </summary>
    public string DescriptionLocalized
    {
        get
        {
            return RalviRio.Common.Types.AuditEventTypeSR.ResourceManager.GetString(DescriptionKey);
        }
    }

    public bool IsEnabledLocked
    {
        get { return _isEnabledLocked; }
        set { _isEnabledLocked = value; }
    }

    /// <summary>
    /// Maps the product type to an edition flag: Server needs RalviRioServer and
    /// ServiceProviderEdition needs RalviRioCloudEdition. For example, if Usage has only
    /// RalviRioServer, ServiceProviderEdition returns false. Any other product type always returns
    /// false.
    /// </summary>
    public bool IsUsed(RalviRio.Common.Types.ProductType productType)
    {
        if (productType == RalviRio.Common.Types.ProductType.Server)
        {
            if (EnumExtensions.IsSet<EditionFlags>(this.Usage, EditionFlags.RalviRioServer))
            {
                return true;
            }
        }
        else if (productType == RalviRio.Common.Types.ProductType.ServiceProviderEdition)
        {
            if (EnumExtensions.IsSet<EditionFlags>(this.Usage, EditionFlags.RalviRioCloudEdition))
            {
                return true;
            }
        }
        return false;
    }
}

/// <summary>
/// Lookup from audit event type to its attribute; it is built once and only read afterwards.
/// </summary>
internal static class AuditEventRegistry
{
    private static Dictionary<RalviRio.Common.Types.AuditEventType, AuditEventAttribute> _dict;

    static AuditEventRegistry()
    {
        // Initialize type-to-attribute dictionary
        _dict = new Dictionary<RalviRio.Common.Types.AuditEventType, AuditEventAttribute>();

        // Enum members show up through reflection as public static fields, and the FieldType check
        // keeps only fields of the enum type itself.
        foreach (System.Reflection.FieldInfo field in typeof(RalviRio.Common.Types.AuditEventType).GetFields(
            System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
        {
            if (field.FieldType == typeof(RalviRio.Common.Types.AuditEventType))
            {
                RalviRio.Common.Types.AuditEventType eventType = (RalviRio.Common.Types.AuditEventType)field.GetValue(null);

                // Members without the attribute get no entry. Dictionary.Add throws on a duplicate
                // key, so a member carrying two attributes, or two names with the same value that
                // are both annotated, makes the static constructor fail. Any later use of the
                // registry then throws TypeInitializationException.
                foreach (AuditEventAttribute attribute in field.GetCustomAttributes(
                    typeof(AuditEventAttribute), false))
                {
                    _dict.Add(eventType, attribute);
                }
            }
        }
    }

    /// <summary>
    /// Uses the indexer, so an event type without an AuditEventAttribute throws
    /// KeyNotFoundException rather than returning null.
    /// </summary>
    public static AuditEventAttribute Get(RalviRio.Common.Types.AuditEventType eventType)
    {
        return _dict[eventType];
    }

    /// <summary>
    /// Returns the dictionary's own Values collection rather than a copy, in no guaranteed order.
    /// </summary>
    public static IEnumerable<AuditEventAttribute> All()
    {
        return _dict.Values;
    }
}

/// <summary>
/// Status of the instance service, holding only a message list; its binary form uses
/// BinarySerializer under the tag "InstanceServiceStatus".
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
internal sealed class InstanceServiceStatus
{
    private MessageList _messages;

    public void Serialize(BinaryWriter writer)
    {
        BinarySerializer.BinarySerialize<InstanceServiceStatus>(writer, "InstanceServiceStatus", this);
    }

    public static InstanceServiceStatus Deserialize(BinaryReader reader)
    {
        return BinarySerializer.BinaryDeserialize<InstanceServiceStatus>(reader, "InstanceServiceStatus");
    }

    [JsonProperty("messages")]
    public MessageList Messages
    {
        get { return _messages; }
        set { _messages = value; }
    }
}

/// <summary>
/// Scheduled job sent as JSON and stored in binary form. LastJobResultID and LastResultType have no
/// JsonProperty, so they appear only in the binary form.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
internal sealed class ScheduledJob
{
    private long _id;
    private string _name;
    private string _action;
    private string _owner;
    private DateTime _creationDateTimeUtc;
    private DateTime? _lastStartDateTimeUtc;
    private DateTime? _lastCompleteDateTimeUtc;
    private DateTime? _nextStartDateTimeUtc;
    private long? _lastJobResultID;
    private WorkerResultStatus _lastResultType;
    private JobSchedule _schedule;

    [JsonProperty("id")]
    public long ID
    {
        get { return _id; }
        set { _id = value; }
    }

    [JsonProperty("name")]
    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }

    [JsonProperty("action")]
    public string Action
    {
        get { return _action; }
        set { _action = value; }
    }

    [JsonProperty("owner")]
    public string Owner
    {
        get { return _owner; }
        set { _owner = value; }
    }

    /// <summary>
    /// The date properties use DateTimeConverter for their JSON form; the three nullable ones are
    /// left out when null.
    /// </summary>
    [JsonProperty("creationDateTimeUtc")]
    [JsonConverter(typeof(DateTimeConverter))]
    public DateTime CreationDateTimeUtc
    {
        get { return _creationDateTimeUtc; }
        set { _creationDateTimeUtc = value; }
    }

    [JsonProperty("lastStartDateTimeUtc", NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(DateTimeConverter))]
    public DateTime? LastStartDateTimeUtc
    {
        get { return _lastStartDateTimeUtc; }
        set { _lastStartDateTimeUtc = value; }
    }

    [JsonProperty("lastCompleteDateTimeUtc", NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(DateTimeConverter))]
    public DateTime? LastCompleteDateTimeUtc
    {
        get { return _lastCompleteDateTimeUtc; }
        set { _lastCompleteDateTimeUtc = value; }
    }

    [JsonProperty("nextStartDateTimeUtc", NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(DateTimeConverter))]
    public DateTime? NextStartDateTimeUtc
    {
        get { return _nextStartDateTimeUtc; }
        set { _nextStartDateTimeUtc = value; }
    }

    public long? LastJobResultID
    {
        get { return _lastJobResultID; }
        set { _lastJobResultID = value; }
    }

    public WorkerResultStatus LastResultType
    {
        get { return _lastResultType; }
        set { _lastResultType = value; }
    }

    /// <summary>
    /// Read-only property that exposes JobSchedule.Enabled under the JSON key "enabled".
    /// JobSchedule must be set before serializing, or the getter throws NullReferenceException.
    /// </summary>
    [JsonProperty("enabled")]
    public bool __JsonEnabled
    {
        get { return this.JobSchedule.Enabled; }
    }

    [JsonProperty("schedule")]
    public JobSchedule JobSchedule
    {
        get { return _schedule; }
        set { _schedule = value; }
    }

    /// <summary>
    /// Writes the "Job1" signature, then the fields in a fixed order that Deserialize reads back.
    /// Name and Action go through BinaryWriter.Write(string), which throws on null, while Owner
    /// uses the helper's string writer. JobSchedule is written last by its own Serialize, so it
    /// must not be null.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
        BinaryStreamHelper.WriteSignature(writer, "Job1");
        writer.Write(this.ID);
        writer.Write(this.Name);
        writer.Write(this.Action);
        BinaryWriteHelper.MSWriteString(writer, this.Owner);
        BinaryWriteHelper.MSWriteDateTimeUtc(writer, this.CreationDateTimeUtc);
        // The nullable dates have no presence flag; DateTime.MinValue stands for null in the
        // stream.
        BinaryWriteHelper.MSWriteDateTimeUtc(writer, this.LastStartDateTimeUtc ?? DateTime.MinValue);
        BinaryWriteHelper.MSWriteDateTimeUtc(writer, this.LastCompleteDateTimeUtc ?? DateTime.MinValue);
        BinaryWriteHelper.MSWriteDateTimeUtc(writer, this.NextStartDateTimeUtc ?? DateTime.MinValue);
        // The nullable ID is written as a presence byte, followed by the Int64 only when it is
        // true.
        if (this.LastJobResultID.HasValue)
        {
            writer.Write(true);
            writer.Write((long)this.LastJobResultID.Value);
        }
        else
        {
            writer.Write(false);
        }
        // The enum is stored as its Int32 value, so renumbering WorkerResultStatus changes what
        // stored jobs read back as.
        writer.Write((int)this.LastResultType);
        this.JobSchedule.Serialize(writer);
    }

    /// <summary>
    /// Checks the "Job1" signature, then reads the fields in the order Serialize wrote them.
    /// </summary>
    public static ScheduledJob Deserialize(BinaryReader reader)
    {
        ScheduledJob job = new ScheduledJob();
        BinaryStreamHelper.RequireSignature(reader, "Job1");
        job.ID = reader.ReadInt64();
        job.Name = reader.ReadString();
        job.Action = reader.ReadString();
        job.Owner = BinaryReadHelper.MSReadString(reader);
        job.CreationDateTimeUtc = BinaryReadHelper.MSReadDateTimeUtc(reader);
        DateTime lastStart = BinaryReadHelper.MSReadDateTimeUtc(reader);
        // Undoes the sentinel: a stored DateTime.MinValue comes back as null. A job whose real
        // last start was DateTime.MinValue would therefore read back with no last start.
        if (lastStart != DateTime.MinValue)
        {
            job.LastStartDateTimeUtc = lastStart;
        }
        DateTime lastComplete = BinaryReadHelper.MSReadDateTimeUtc(reader);
        if (lastComplete != DateTime.MinValue)
        {
            job.LastCompleteDateTimeUtc = lastComplete;
        }
        DateTime nextStart = BinaryReadHelper.MSReadDateTimeUtc(reader);
        if (nextStart != DateTime.MinValue)
        {
            job.NextStartDateTimeUtc = nextStart;
        }
        // Reads the Int64 only when the presence byte is true, keeping the stream aligned for the
        // fields that follow.
        if (reader.ReadBoolean())
        {
            job.LastJobResultID = reader.ReadInt64();
        }
        // Any Int32 read here is cast to the enum without a range check.
        job.LastResultType = (WorkerResultStatus)reader.ReadInt32();
        // The schedule reads its own record from the rest of the stream, matching its place at the
        // end of Serialize.
        job.JobSchedule = JobSchedule.Deserialize(reader);
        return job;
    }
}
