/*
 * Describes how a logical folder path maps to a physical path, a name pattern and a recursion
 * flag, and round-trips these through a binary layout tagged "STFP1".
 */
using System.IO;
using System.Security.Cryptography;
using RalviRio.Common;

internal sealed class FolderMapping
{
    public string LogicalPath { get; set; }

    public string PhysicalPath { get; set; }

    public string PhysicalNamePattern { get; set; }

    public bool Recursive { get; set; }

    public void Serialize(BinaryWriter writer)
    {
        BinaryStreamHelper.WriteSignature(writer, "STFP1");

        // The field order here must match Deserialize exactly: three strings, then the recursion
        // flag.
        BinaryStreamHelper.WriteString(writer, LogicalPath);
        BinaryStreamHelper.WriteString(writer, PhysicalPath);
        BinaryStreamHelper.WriteString(writer, PhysicalNamePattern);
        writer.Write(Recursive);
    }

    public static FolderMapping Deserialize(BinaryReader reader)
    {
        var retval = new FolderMapping();

        // The tag written by Serialize is read before any field, so reader and writer stay in
        // step.
        BinaryStreamHelper.RequireSignature(reader, "STFP1");

        retval.LogicalPath = BinaryStreamHelper.ReadString(reader);
        retval.PhysicalPath = BinaryStreamHelper.ReadString(reader);
        retval.PhysicalNamePattern = BinaryStreamHelper.ReadString(reader);
        retval.Recursive = reader.ReadBoolean();

        return retval;
    }
}
