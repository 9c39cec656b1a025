/*
 * List of folder statistics with a signed binary format: the signature, a count, then each entry's
 * folder text, count, size and user flag written inline in that order. Deserialize reads them back
 * in the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class FolderStatisticList : List<FolderStatistic>
{
    public FolderStatisticList()
        : base()
    {
    }

    public FolderStatisticList(IEnumerable<FolderStatistic> collection)
        : base(collection)
    {
    }
    
    public void Serialize(BinaryWriter writer)
    {
        // No per-entry signature is written; the four fields follow one another directly, so any
        // change here must be matched in Deserialize.
        BinaryStreamHelper.WriteSignature(writer, "FSTL3");
        int count = this.Count;
        writer.Write(count);
        for (int i = 0; i < count; i++)
        {
            FolderStatistic stat = this[i];
            BinaryWriteHelper.MSWriteString(writer, stat.Folder);
            writer.Write(stat.Count);
            writer.Write(stat.Size);
            writer.Write(stat.HasCorrespondingUser);
        }
    }

    public static FolderStatisticList Deserialize(BinaryReader reader)
    {
        FolderStatisticList tb = new FolderStatisticList();
        BinaryStreamHelper.RequireSignature(reader, "FSTL3");
        // The count read first bounds the loop, so it must equal the number of entries the writer
        // emitted.
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            FolderStatistic stat = new FolderStatistic();
            stat.Folder = BinaryReadHelper.MSReadString(reader);
            stat.Count = reader.ReadInt64();
            stat.Size = reader.ReadInt64();
            stat.HasCorrespondingUser = reader.ReadBoolean();
            tb.Add(stat);
        }
        return tb;
    }

}
