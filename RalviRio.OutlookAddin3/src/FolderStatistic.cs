/*
 * Per-folder message count and total size, mapped to the JSON keys folder, count and size. Under
 * opt-in serialization HasCorrespondingUser has no JsonProperty and stays out of JSON, though
 * FolderStatisticList's binary format includes it.
 */
using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
internal sealed class FolderStatistic
{
    private string folder;
    private long count;
    private long size;
    private bool hasCorrespondingUser;

    [JsonProperty("folder")]
    public string Folder
    {
        get { return this.folder; }
        set { this.folder = value; }
    }

    [JsonProperty("count")]
    public long Count
    {
        get { return this.count; }
        set { this.count = value; }
    }

    [JsonProperty("size")]
    public long Size
    {
        get { return this.size; }
        set { this.size = value; }
    }

    public bool HasCorrespondingUser
    {
        get { return this.hasCorrespondingUser; }
        set { this.hasCorrespondingUser = value; }
    }
}
