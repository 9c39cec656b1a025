/*
 * Holds a version string, a build date and a hash. The JSON form carries only the version and
 * build date; the binary form, tagged by SerializerSignature, also carries Hash.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using RalviRio.Common;
using Newtonsoft.Json;

internal sealed class VersionInfo
{
    private const string SerializerSignature = "WCVI1";

    [JsonProperty("version")]
    public string Version { get; set; }

    [JsonProperty("buildDate")]
    public DateTime BuildDate { get; set; }

    [JsonIgnore]
    public string Hash { get; set; }

    public static VersionInfo Deserialize(BinaryReader reader)
    {
        BinaryStreamHelper.RequireSignature(reader, SerializerSignature);

        // Fields are read in the order Serialize writes them: version, build date, hash.
        return new VersionInfo()
        {
            Version = BinaryReadHelper.MSReadString(reader),
            BuildDate = BinaryReadHelper.MSReadDateTimeUtc(reader),
            Hash = BinaryReadHelper.MSReadString(reader),
        };
    }

    public void Serialize(BinaryWriter writer)
    {
        BinaryStreamHelper.WriteSignature(writer, SerializerSignature);

        BinaryWriteHelper.MSWriteString(writer, Version);
        BinaryWriteHelper.MSWriteDateTimeUtc(writer, BuildDate);
        BinaryWriteHelper.MSWriteString(writer, Hash);
    }
}
