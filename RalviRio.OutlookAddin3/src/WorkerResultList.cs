/*
 * Holds worker results and writes them as a "WRLS1" tag, an Int32 count, then each result in its
 * own "TASK3" layout; Deserialize reads the same sequence.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

[SuppressMessage("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface")]
internal sealed class WorkerResultList : List<WorkerResult>
{
    public void Serialize(BinaryWriter writer)
    {
        BinaryStreamHelper.WriteSignature(writer, "WRLS1");

        var count = Count;
        writer.Write(count);
        for (var i = 0; i < count; i++)
        {
            this[i].Serialize(writer);
        }
    }

    public static WorkerResultList Deserialize(BinaryReader reader)
    {
        var retval = new WorkerResultList();

        BinaryStreamHelper.RequireSignature(reader, "WRLS1");

        // The count decides how many results are read; zero yields an empty list.
        var length = reader.ReadInt32();
        for (var i = 0; i < length; i++)
        {
            retval.Add(WorkerResult.Deserialize(reader));
        }

        return retval;
    }
}
