/*
 * Holds three small helpers. The first is a collection that keeps an optional performance counter
 * in step with its item count. The second is a time zone record that can be built from a
 * TimeZoneInfo and written to and read from a binary stream. The third is a set of sort flags for
 * search results, with a factory that turns a flag into a comparison delegate. TimeZoneEntry
 * writes a signature and then its fields in a fixed order, and Deserialize must read them back in
 * that same order.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using RalviRio.Common.Types;

/// <summary>
/// Each insert, remove and clear is copied onto the counter, so its raw value follows Count as long
/// as the counter starts at the collection's size. Replacing an item through the indexer leaves
/// both the count and the counter unchanged.
/// </summary>
internal sealed class CountedCollection<T> : Collection<T>
{
    private PerformanceCounter _LengthPerformanceCounter;

    /// <summary>
    /// A null counter is allowed; each override then only updates the list.
    /// </summary>
    public CountedCollection(PerformanceCounter lengthPerformanceCounter)
    {
        _LengthPerformanceCounter = lengthPerformanceCounter;
    }

    protected override void InsertItem(int index, T item)
    {
        // The base call runs first, so an out-of-range index throws before the counter moves.
        base.InsertItem(index, item);

        if (_LengthPerformanceCounter != null)
        {
            _LengthPerformanceCounter.Increment();
        }
    }

    protected override void ClearItems()
    {
        base.ClearItems();

        if (_LengthPerformanceCounter != null)
        {
            // Clearing sets the counter straight to zero rather than decrementing once for each
            // removed item.
            _LengthPerformanceCounter.RawValue = 0;
        }
    }

    protected override void RemoveItem(int index)
    {
        base.RemoveItem(index);

        if (_LengthPerformanceCounter != null)
        {
            _LengthPerformanceCounter.Decrement();
        }
    }
}

/// <summary>
/// A snapshot of one time zone: its ID and display name, plus flags saying whether it matched the
/// machine's local or UTC zone when the entry was built.
/// </summary>
internal sealed class TimeZoneEntry
{
    /// <summary>
    /// Gets or sets the time zone identifier.
    /// </summary>
    /// <value>
    /// The identifier.
    /// </value>
    public string ID { get; set; }
    public string DisplayName { get; set; }
    public bool Local { get; set; }
    public bool Utc { get; set; }

    public TimeZoneEntry()
    {
    }

    public TimeZoneEntry(TimeZoneInfo timeZoneInfo)
    {
        ID = timeZoneInfo.Id;
        DisplayName = timeZoneInfo.DisplayName;
        // Local and Utc are fixed here by comparing IDs and are never recomputed, so a
        // deserialized entry keeps the flags from the machine where it was written.
        Local = timeZoneInfo.Id == TimeZoneInfo.Local.Id;
        Utc = timeZoneInfo.Id == TimeZoneInfo.Utc.Id;
    }

    public TimeZoneInfo ToTimeZoneInfo()
    {
        // Throws TimeZoneNotFoundException when the stored ID is not a zone known to this system.
        return TimeZoneInfo.FindSystemTimeZoneById(ID);
    }

    public void Serialize(System.IO.BinaryWriter writer)
    {
        // Writes the signature, then ID, DisplayName, Local and Utc in that order;
        // BinaryWriter.Write(string) throws on a null ID or DisplayName.
        BinaryStreamHelper.WriteSignature(writer, "MSTZ1");

        writer.Write(ID);
        writer.Write(DisplayName);
        writer.Write(Local);
        writer.Write(Utc);
    }

    public static TimeZoneEntry Deserialize(System.IO.BinaryReader reader)
    {
        TimeZoneEntry tziStored = new TimeZoneEntry();

        // The signature is checked before any field is read, matching the order Serialize uses.
        BinaryStreamHelper.RequireSignature(reader, "MSTZ1");

        tziStored.ID = reader.ReadString();
        tziStored.DisplayName = reader.ReadString();
        tziStored.Local = reader.ReadBoolean();
        tziStored.Utc = reader.ReadBoolean();

        return tziStored;
    }
}

/// <summary>
///     Provides comparison methods for search results based on different criteria and direction.
/// </summary>
internal static class SearchSortOrder
{
    #region Additional Sort Flags

    /// <summary>
    /// Flags are matched with ordinal ==, so "S-ASC" or " s-asc" is not recognized by the SortBy
    /// methods or by IsValid.
    /// </summary>
    public static readonly string SubjectAscending = "s-asc";
    public static readonly string SubjectDescending = "s-desc";

    public static readonly string DateAscending = "d-asc";
    public static readonly string DateDescending = "d-desc";

    public static readonly string FromOrToAscending = "f-asc";
    public static readonly string FromOrToDescending = "f-desc";

    #endregion

    public static string DefaultSort()
    {
        return DateDescending;
    }

    public static bool SortBySubject(string value)
    {
        if (value == null) return false;
        return value == SubjectAscending || value == SubjectDescending;
    }

    public static bool SortByDate(string value)
    {
        if (value == null) return false;
        return value == DateAscending || value == DateDescending;
    }

    public static bool SortByFromOrTo(string value)
    {
        if (value == null) return false;
        return value == FromOrToAscending || value == FromOrToDescending;
    }

    public static bool IsValid(string value)
    {
        if (value == null) return false;
        return SortByDate(value) || SortBySubject(value) || SortByFromOrTo(value);
    }

    public static Comparison<SearchResultItem> GetSearchResultComparison(string sort)
    {
        // Direction comes only from the suffix, checked case-insensitively and apart from the
        // field. For example, "S-DESC" still sorts descending, but by date, because it fails the
        // case-sensitive SortBySubject check. A null flag gives ascending order.
        int comparisonResultFactor = (sort != null && sort.EndsWith("-desc", StringComparison.OrdinalIgnoreCase)) ? (-1) : 1;

        if (SortByFromOrTo(sort))
        {
            return delegate (SearchResultItem a, SearchResultItem b)
            {
                int comparisonResult = string.Compare(a.FromOrTo, b.FromOrTo, StringComparison.CurrentCultureIgnoreCase);
                // Equal names fall back to date. The factor also applies to this tie-break, so
                // under "f-desc" items with the same sender come newest first.
                if (comparisonResult == 0) { comparisonResult = a.Date.CompareTo(b.Date); }
                return (comparisonResult) * comparisonResultFactor;
            };
        }
        if (SortBySubject(sort))
        {
            return delegate (SearchResultItem a, SearchResultItem b)
            {
                int comparisonResult = string.Compare(a.Subject, b.Subject, StringComparison.CurrentCultureIgnoreCase);
                if (comparisonResult == 0) { comparisonResult = a.Date.CompareTo(b.Date); }
                return (comparisonResult) * comparisonResultFactor;
            };
        }

        // or default to comparing by date
        return delegate (SearchResultItem a, SearchResultItem b)
        {
            // Any null or unrecognized flag ends up here and sorts by date alone.
            return (a.Date.CompareTo(b.Date)) * comparisonResultFactor;
        };
    }
}
