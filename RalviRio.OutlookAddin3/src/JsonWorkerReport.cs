/*
 * Copies a worker report tree, given as any WorkerReportBase, into Json.NET-annotated classes that
 * can be saved two ways: through BinarySerializer under the JsonWorkerReport name, or as a storage
 * blob made of one zero version byte followed by gzip-compressed BSON. The copy constructors walk
 * the source recursively, so child reports, folder errors, item errors and messages become
 * JsonWorkerReport, FolderErrorReport, ItemErrorReport and ReportMessage instances. Each list
 * stays null until the source yields its first element, and the Get enumerators treat null as
 * empty. Because every class opts in, only members marked JsonProperty are serialized.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

[JsonObject(MemberSerialization.OptIn)]
internal sealed class JsonWorkerReport : WorkerReportBase
{
    public void Serialize(BinaryWriter writer)
    {
        BinarySerializer.BinarySerialize(writer, nameof(JsonWorkerReport), this);
    }

    public static JsonWorkerReport Deserialize(BinaryReader reader)
    {
        return BinarySerializer.BinaryDeserialize<JsonWorkerReport>(reader, nameof(JsonWorkerReport));
    }

    public byte[] StorageSerialize()
    {
        using (var outputMemoryStream = new RalviRio.Core.MSMemoryStream())
        {
            // The leading zero is a format version byte that StorageDeserialize checks. It is
            // written before the gzip stream is created, so it stays uncompressed.
            outputMemoryStream.WriteByte(0);

            // leaveOpen set to true and CloseOutput set to false keep the memory stream usable
            // after both wrappers are disposed. Disposing the gzip stream at the end of this block
            // flushes its compressed tail, so ToArray has to run after the block.
            using (var gZipStream = new GZipStream(outputMemoryStream, CompressionMode.Compress, true))
            using (var bsonWriter = new Newtonsoft.Json.Bson.BsonWriter(gZipStream) { CloseOutput = false })
            {
                var serializer = new JsonSerializer();
                serializer.Serialize(bsonWriter, this);
            }

            // The result is byte 0 followed by the gzip data.
            return outputMemoryStream.ToArray();
        }
    }

    public static JsonWorkerReport StorageDeserialize(byte[] bytes)
    {
        using (var inputMemoryStream = new MemoryStream(bytes))
        {
            // An empty array makes ReadByte return -1, so it fails this check the same way as an
            // unknown version byte.
            if (inputMemoryStream.ReadByte() != 0)
            {
                throw new Exception("Invalid JsonWorkerReport serialization version.");
            }

            // The stream position is now 1, so decompression starts right after the version byte.
            using (var gZipStream = new GZipStream(inputMemoryStream, CompressionMode.Decompress))
            using (var bsonReader = new Newtonsoft.Json.Bson.BsonReader(gZipStream))
            {
                var serializer = new JsonSerializer();
                return serializer.Deserialize<JsonWorkerReport>(bsonReader);
            }
        }
    }

    /// <summary>
    /// Json.NET uses this constructor to create instances when deserializing.
    /// </summary>
    public JsonWorkerReport()
    {
    }

    /// <summary>
    /// Builds a deep copy: each message, folder error and child report is wrapped in its Json
    /// counterpart, and child reports recurse through this same constructor.
    /// </summary>
    public JsonWorkerReport(WorkerReportBase source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(nameof(source));
        }

        this.ProfileName = source.ProfileName;
        this.ResultType = source.ResultType;
        this.ResultMessage = source.ResultMessage;

        foreach (var message in source.GetMessages())
        {
            // The list is created only once an element exists, so a source with no messages leaves
            // Messages null and the key is written as null.
            if (this.Messages == null)
            {
                this.Messages = new List<ReportMessage>();
            }

            this.Messages.Add(new ReportMessage(message));
        }

        foreach (var folderWithError in source.GetFoldersWithErrors())
        {
            if (this.FoldersWithErrors == null)
            {
                this.FoldersWithErrors = new List<FolderErrorReport>();
            }

            this.FoldersWithErrors.Add(new FolderErrorReport(folderWithError));
        }

        foreach (var childReport in source.GetChildReports())
        {
            if (this.ChildReports == null)
            {
                this.ChildReports = new List<JsonWorkerReport>();
            }

            // Recursion copies the whole subtree. For example, a root with two children that each
            // have one child yields four JsonWorkerReport objects.
            this.ChildReports.Add(new JsonWorkerReport(childReport));
        }
    }

    [JsonProperty("profileName")]
    public string ProfileName { get; set; }

    [JsonProperty("resultType")]
    [JsonConverter(typeof(EnumStringConverter))]
    public ReportResultKind ResultType { get; set; }

    [JsonProperty("resultMessage")]
    public string ResultMessage { get; set; }

    [JsonProperty("messages")]
    public List<ReportMessage> Messages { get; set; }

    [JsonProperty("foldersWithErrors")]
    public List<FolderErrorReport> FoldersWithErrors { get; set; }

    [JsonProperty("childReports")]
    public List<JsonWorkerReport> ChildReports { get; set; }


    /// <summary>
    /// Exposes the concrete list through the base type and yields nothing when the list is null.
    /// The two enumerators below do the same.
    /// </summary>
    public IEnumerable<MessageBase> GetMessages()
    {
        if (this.Messages != null)
        {
            foreach (var message in this.Messages)
            {
                yield return message;
            }
        }
    }

    public IEnumerable<FolderErrorBase> GetFoldersWithErrors()
    {
        if (this.FoldersWithErrors != null)
        {
            foreach (var folderWithError in this.FoldersWithErrors)
            {
                yield return folderWithError;
            }
        }
    }

    public IEnumerable<WorkerReportBase> GetChildReports()
    {
        if (this.ChildReports != null)
        {
            foreach (var childReport in this.ChildReports)
            {
                yield return childReport;
            }
        }
    }
}

[JsonObject(MemberSerialization.OptIn)]
internal sealed class FolderErrorReport : FolderErrorBase, IJsonReport
{
    public FolderErrorReport()
    {
    }

    /// <summary>
    /// Copies the text fields and wraps each failing item in an ItemErrorReport, creating the list
    /// only when there is at least one item.
    /// </summary>
    public FolderErrorReport(FolderErrorBase source)
    {
        this.DisplayText = source.DisplayText;
        this.ErrorMessage = source.ErrorMessage;
        this.ErrorDetails = source.ErrorDetails;

        foreach (var messageWithError in source.GetItemsWithErrors())
        {
            if (this.ItemsWithErrors == null)
            {
                this.ItemsWithErrors = new List<ItemErrorReport>();
            }

            this.ItemsWithErrors.Add(new ItemErrorReport(messageWithError));
        }
    }

    [JsonProperty("displayText")]
    public string DisplayText { get; set; }

    [JsonProperty("errorMessage")]
    public string ErrorMessage { get; set; }

    [JsonProperty("errorDetails")]
    public string ErrorDetails { get; set; }

    [JsonProperty("itemsWithErrors")]
    public List<ItemErrorReport> ItemsWithErrors { get; set; }

    public IEnumerable<ItemErrorBase> GetItemsWithErrors()
    {
        if (this.ItemsWithErrors != null)
        {
            foreach (var messageWithError in this.ItemsWithErrors)
            {
                yield return messageWithError;
            }
        }
    }
}

[JsonObject(MemberSerialization.OptIn)]
internal sealed class ItemErrorReport : ItemErrorBase, IJsonReport
{
    public ItemErrorReport()
    {
    }

    /// <summary>
    /// Copies the three text fields. Item errors have no nested collections.
    /// </summary>
    public ItemErrorReport(ItemErrorBase source)
    {
        this.DisplayText = source.DisplayText;
        this.ErrorMessage = source.ErrorMessage;
        this.ErrorDetails = source.ErrorDetails;
    }

    [JsonProperty("displayText")]
    public string DisplayText { get; set; }

    [JsonProperty("errorMessage")]
    public string ErrorMessage { get; set; }

    [JsonProperty("errorDetails")]
    public string ErrorDetails { get; set; }
}

[JsonObject(MemberSerialization.OptIn)]
internal sealed class ReportMessage : MessageBase
{
    public ReportMessage()
    {
    }

    /// <summary>
    /// Copies the kind, text and sub-item flag from any MessageBase.
    /// </summary>
    public ReportMessage(MessageBase source)
    {
        this.Type = source.Type;
        this.Text = source.Text;
        this.IsSubItem = source.IsSubItem;
    }

    [JsonProperty("type")]
    [JsonConverter(typeof(EnumStringConverter))]
    public MessageKind Type { get; set; }

    [JsonProperty("text")]
    public string Text { get; set; }

    [JsonProperty("isSubItem")]
    public bool IsSubItem { get; set; }
}
