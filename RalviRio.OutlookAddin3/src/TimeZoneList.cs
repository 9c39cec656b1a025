/*
 * Holds time zone entries and finds one by id, with two special aliases. The list is written as an
 * "MSTL1" tag, an Int32 count, then each entry in its own layout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;

/// <summary>
/// Collection class containing time zone objects.
/// </summary>
[SuppressMessage("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface")]
internal sealed class TimeZoneList : List<TimeZoneEntry>
{
    public TimeZoneEntry FindTimeZoneById(string id, bool throwException = true)
    {
        TimeZoneEntry result = null;

        switch (id)
        {
            // "$Local" and "$UTC" select the first entry flagged Local or Utc instead of matching
            // an ID.
            case "$Local":
                result = this.FirstOrDefault(x => x.Local);
                break;

            case "$UTC":
                result = this.FirstOrDefault(x => x.Utc);
                break;

            default:
                // Any other id needs an exact, case-sensitive match, and the first matching entry
                // wins.
                result = this.FirstOrDefault(x => x.ID == id);
                break;
        }

        // With throwException false, an unknown id returns null instead of throwing
        // ArgumentException.
        if (throwException && result is null)
        {
            throw new ArgumentException(string.Format("Unknown TimeZone '{0}'", id), nameof(id));
        }

        return result;
    }

    public void Serialize(BinaryWriter writer)
    {
        BinaryStreamHelper.WriteSignature(writer, "MSTL1");

        var count = Count;
        writer.Write(count);
        for (var i = 0; i < count; i++)
        {
            this[i].Serialize(writer);
        }
    }

    public static TimeZoneList Deserialize(BinaryReader reader)
    {
        var retval = new TimeZoneList();

        BinaryStreamHelper.RequireSignature(reader, "MSTL1");

        var length = reader.ReadInt32();
        for (var i = 0; i < length; i++)
        {
            retval.Add(TimeZoneEntry.Deserialize(reader));
        }

        return retval;
    }
}
