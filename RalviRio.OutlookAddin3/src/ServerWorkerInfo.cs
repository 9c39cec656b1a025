/*
 * Describes a server worker's user, machine, profile and progress state, with a JSON property name
 * declared on each exposed member. Because the class uses opt-in serialization, only members
 * marked with JsonProperty take part in Json.NET serialization. Binary reading and writing both go
 * through BinarySerializer with the type's name as the second argument, so the two calls must pass
 * the same name.
 */
using System.IO;

using Newtonsoft.Json;

using RalviRio.Core;

[JsonObject(MemberSerialization.OptIn)]
sealed class ServerWorkerInfo
{
    public void Serialize(BinaryWriter writer)
    {
        BinarySerializer.BinarySerialize(writer, nameof(ServerWorkerInfo), this);
    }

    public static ServerWorkerInfo Deserialize(BinaryReader reader)
    {
        return BinarySerializer.BinaryDeserialize<ServerWorkerInfo>(reader, nameof(ServerWorkerInfo));
    }

    [JsonProperty("userName")]
    public string UserName { get; set; }

    [JsonProperty("userAgent")]
    public string UserAgent { get; set; }

    [JsonProperty("machineName")]
    public string MachineName { get; set; }

    [JsonProperty("profileInfo")]
    public ProfileInfo ProfileInfo { get; set; }

    [JsonProperty("statusVersion")]
    public long StatusVersion { get; set; }

    [JsonProperty("statusType")]
    [JsonConverter(typeof(DateIntervalJsonConverter))]
    public WorkerState StatusType { get; set; }

    [JsonProperty("title")]
    public string Title { get; set; }

    [JsonProperty("statusText")]
    public string StatusText { get; set; }

    [JsonProperty("progressPercentage")]
    public int ProgressPercentage { get; set; }

    [JsonProperty("itemsArchived")]
    public int ItemsArchived { get; set; }

    [JsonProperty("itemsProcessed")]
    public int ItemsProcessed { get; set; }
}
