/*
 * Holds one snapshot of per-process counters: an identifier string, a timestamp, processor time,
 * I/O byte totals, call and message counts, and private memory. Each value lives in a private
 * field behind a plain get/set property that does no validation. Serialize and Deserialize hand
 * the whole object to BinarySerializer under the same tag, so a record written by one is read back
 * by the other.
 */
using System;
using Newtonsoft.Json;
using ProcessUniqueID = System.String;
using RalviRio.Core;

/// <summary>
/// With OptIn, Json.NET includes only members marked JsonProperty, so the private fields are
/// skipped and the camelCase property names below form the JSON shape.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
internal sealed class ProcessStatistics
{
    /// <summary>
    /// The alias makes this a plain string, and it stays null until assigned.
    /// </summary>
    private ProcessUniqueID _ProcessUniqueID;
    private long _Timestamp;

    /// <summary>
    /// Like every counter here, this stays 0 until set; setters accept any long, including
    /// negatives.
    /// </summary>
    private long _TotalProcessorMilliseconds;

    private long _TotalIOReadBytes;
    private long _TotalIOWriteBytes;
    private long _TotalIOOtherBytes;

    private long _TotalRemoteProcedureCalls;
    private long _TotalMessagesArchived;
    private long _TotalMessagesChecked;

    private long _CurrentPrivateMemoryBytes;

    public void Serialize(System.IO.BinaryWriter writer)
    {
        // The name string tags the stored record and must match the one Deserialize passes, or
        // reading fails.
        BinarySerializer.BinarySerialize(writer, "ProcessLiveStatistics", this);
    }

    /// <summary>
    /// This is static and builds a new instance from the reader rather than filling an existing
    /// one.
    /// </summary>
    public static ProcessStatistics Deserialize(System.IO.BinaryReader reader)
    {
        return BinarySerializer.BinaryDeserialize<ProcessStatistics>(reader, "ProcessLiveStatistics");
    }

    /// <summary>
    /// Renaming this JSON key breaks matching with JSON already produced under the old name.
    /// </summary>
    [JsonProperty("processUniqueID")]
    public ProcessUniqueID ProcessUniqueID
    {
        get { return _ProcessUniqueID; }
        set { _ProcessUniqueID = value; }
    }

    [JsonProperty("timestamp")]
    public long Timestamp
    {
        get { return _Timestamp; }
        set { _Timestamp = value; }
    }

    [JsonProperty("totalProcessorMilliseconds")]
    public long TotalProcessorMilliseconds
    {
        get { return _TotalProcessorMilliseconds; }
        set { _TotalProcessorMilliseconds = value; }
    }

    [JsonProperty("totalIOReadBytes")]
    public long TotalIOReadBytes
    {
        get { return _TotalIOReadBytes; }
        set { _TotalIOReadBytes = value; }
    }

    [JsonProperty("totalIOWriteBytes")]
    public long TotalIOWriteBytes
    {
        get { return _TotalIOWriteBytes; }
        set { _TotalIOWriteBytes = value; }
    }

    [JsonProperty("totalIOOtherBytes")]
    public long TotalIOOtherBytes
    {
        get { return _TotalIOOtherBytes; }
        set { _TotalIOOtherBytes = value; }
    }

    [JsonProperty("totalRemoteProcedureCalls")]
    public long TotalRemoteProcedureCalls
    {
        get { return _TotalRemoteProcedureCalls; }
        set { _TotalRemoteProcedureCalls = value; }
    }

    [JsonProperty("totalMessagesArchived")]
    public long TotalMessagesArchived
    {
        get { return _TotalMessagesArchived; }
        set { _TotalMessagesArchived = value; }
    }

    [JsonProperty("totalMessagesChecked")]
    public long TotalMessagesChecked
    {
        get { return _TotalMessagesChecked; }
        set { _TotalMessagesChecked = value; }
    }

    /// <summary>
    /// The name says this is a current amount, unlike the running totals above.
    /// </summary>
    [JsonProperty("currentPrivateMemoryBytes")]
    public long CurrentPrivateMemoryBytes
    {
        get { return _CurrentPrivateMemoryBytes; }
        set { _CurrentPrivateMemoryBytes = value; }
    }
}
