/*
 * Holds a list of search result items together with a cache ID and a message count, and writes or
 * reads them as a binary record that starts with a fixed signature. Deserialize mirrors Serialize
 * field by field, so any change to one must be made to the other in the same order.
 * CloneWithFilteredMessages builds a new cache that carries the source's ID and count around a
 * different set of items. Equals compares caches by ID and by their items in list order.
 */
using System;
using System.IO;

using RalviRio.Common.Types;

sealed class SearchResultCache : System.Collections.Generic.List<SearchResultItem>, IEquatable<SearchResultCache>
{
    #region Constants

    private const string Signature = "SRES6";

    #endregion

    #region Properties

    public string CacheID { get; set; }

    /// <summary>
    /// MessageCount is kept separately from Count. The clone keeps the source value even when the
    /// filtered list is shorter.
    /// </summary>
    public int MessageCount { get; set; }

    #endregion

    #region Methods

    public static SearchResultCache CloneWithFilteredMessages(SearchResultCache source, System.Collections.Generic.IEnumerable<SearchResultItem> collection)
    {
        var sc = new SearchResultCache
        {
            CacheID = source.CacheID,
            MessageCount = source.MessageCount
        };
        sc.AddRange(collection);

        return sc;
    }

    public void Serialize(BinaryWriter writer)
    {
        BinaryStreamHelper.WriteSignature(writer, SearchResultCache.Signature);
        BinaryStreamHelper.WriteString(writer, this.CacheID);
        writer.Write(this.MessageCount);

        // The item count is written before the items so that Deserialize knows how many records to
        // read.
        int end = Count;
        writer.Write(end);

        for (int index = 0; index < end; index++)
        {
            SearchResultItem ri = this[index];
            // A presence flag comes before Index. True is followed by the 32-bit value and false
            // by nothing, and in that case Deserialize leaves Index null.
            writer.Write((bool)ri.Index.HasValue);
            if (ri.Index.HasValue)
            {
                writer.Write((int)ri.Index.Value);
            }

            writer.Write((int)ri.GlobalId);
            writer.Write((long)ri.Mid);
            BinaryStreamHelper.WriteString(writer, ri.Folder);
            BinaryWriteHelper.MSWriteDateTimeUtc(writer, ri.Date);
            BinaryStreamHelper.WriteString(writer, ri.FromOrTo);
            BinaryStreamHelper.WriteString(writer, ri.Subject);
            writer.Write((int)ri.Flags);
        }
    }

    public static SearchResultCache Deserialize(BinaryReader reader)
    {
        SearchResultCache tbl = new SearchResultCache();

        BinaryStreamHelper.RequireSignature(reader, SearchResultCache.Signature);
        tbl.CacheID = BinaryStreamHelper.ReadString(reader);
        tbl.MessageCount = reader.ReadInt32();

        int end = reader.ReadInt32();
        for (int index = 0; index < end; index++)
        {
            SearchResultItem ri = new SearchResultItem();
            if (reader.ReadBoolean())
                ri.Index = reader.ReadInt32();

            ri.GlobalId = reader.ReadInt32();
            ri.Mid = reader.ReadInt64();
            ri.Folder = BinaryStreamHelper.ReadString(reader);
            ri.Date = BinaryReadHelper.MSReadDateTimeUtc(reader);
            ri.FromOrTo = BinaryStreamHelper.ReadString(reader);
            ri.Subject = BinaryStreamHelper.ReadString(reader);
            ri.Flags = (MessageFlags)reader.ReadInt32();

            tbl.Add(ri);
        }

        return tbl;
    }

    #endregion Methods

    #region IEquatable Implementation

    /// <summary>
    /// MessageCount is not compared: two caches with the same ID and equal items in the same order
    /// are equal.
    /// </summary>
    public bool Equals(SearchResultCache other)
    {
        if (this.CacheID != other.CacheID) return false;
        if (this.Count != other.Count) return false;

        for (int i = 0; i < this.Count; i++)
        {
            if (!this[i].Equals(other[i])) return false;
        }

        return true;
    }

    #endregion
}
