/*
 * Writes a list of JobExecution items to a binary stream as a signature, an item count, and then
 * each item in list order. Deserialize reads the same sequence back and relies on each item
 * reading exactly its own data.
 */
using System.Collections.Generic;
using System.IO;

#region JobScheduleList Declarations

internal sealed class JobScheduleList : List<JobExecution>
{
    public void Serialize(BinaryWriter writer)
    {
        BinaryStreamHelper.WriteSignature(writer, "JSTL1");
        int count = Count;
        writer.Write(count);
        for (int i = 0; i < count; i++)
        {
            this[i].Serialize(writer);
        }
    }

    public static JobScheduleList Deserialize(BinaryReader reader)
    {
        BinaryStreamHelper.RequireSignature(reader, "JSTL1");
        JobScheduleList items = new JobScheduleList();
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            items.Add(JobExecution.Deserialize(reader));
        }
        return items;
    }
}
#endregion
