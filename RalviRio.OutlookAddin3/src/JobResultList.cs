/*
 * Holds job result records and writes them as a "JOBRL1" tag, an Int32 count, then each record in
 * its own signed layout; Deserialize reads the same sequence back.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

[SuppressMessage("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface")]
internal sealed class JobResultList : List<JobResultRecord>
{
    public void Serialize(BinaryWriter writer)
    {
        BinaryStreamHelper.WriteSignature(writer, "JOBRL1");

        var count = Count;
        writer.Write(count);
        for (var i = 0; i < count; i++)
        {
            this[i].Serialize(writer);
        }
    }

    public static JobResultList Deserialize(BinaryReader reader)
    {
        var retval = new JobResultList();

        BinaryStreamHelper.RequireSignature(reader, "JOBRL1");

        // The count read here decides how many records follow; zero yields an empty list.
        var length = reader.ReadInt32();
        for (var i = 0; i < length; i++)
        {
            retval.Add(JobResultRecord.Deserialize(reader));
        }

        return retval;
    }
}
