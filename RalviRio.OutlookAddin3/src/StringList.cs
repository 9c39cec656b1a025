/*
 * Extends a string list with lookup, de-duplication and sorting that take an explicit
 * StringComparison, plus a constructor that reads lines and a joining method. Contains, IndexOf
 * and AddIfNotInList share one linear string.Compare test, so they agree on what counts as equal.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;

/// <summary>
/// Like List&lt;string&gt; but with string specific methods.
/// </summary>
[SuppressMessage("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface")]
internal sealed class StringList : List<string>
{
    /// <summary>
    /// Create a new instance of the <see cref="StringList"/> class.
    /// </summary>
    public StringList()
    {
    }

    /// <summary>
    /// Create a new instance of the <see cref="StringList"/> class.
    /// </summary>
    public StringList(IEnumerable<string> collection)
        : base(collection)
    {
    }

    /// <summary>
    /// Adds each line until the reader returns null; line terminators are not kept.
    /// </summary>
    public StringList(TextReader lines)
    {
        string line;
        while ((line = lines.ReadLine()) is not null)
        {
            Add(line);
        }
    }

    /// <summary>
    /// Returns true if the item was added, and false if an equal item was already present under the
    /// given comparison.
    /// </summary>
    public bool AddIfNotInList(string item, StringComparison comparisonType)
    {
        if (!Contains(item, comparisonType))
        {
            Add(item);
            return true;
        }

        return false;
    }

    public bool Contains(string item, StringComparison comparisonType)
    {
        for (int i = 0; i < Count; i++)
        {
            // string.Compare returning 0 means equal under comparisonType; for example, "ABC" and
            // "abc" match with OrdinalIgnoreCase.
            if (string.Compare(item, this[i], comparisonType) == 0)
            {
                return true;
            }
        }

        return false;
    }

    public int IndexOf(string item, StringComparison comparisonType)
    {
        for (int i = 0; i < Count; i++)
        {
            if (string.Compare(item, this[i], comparisonType) == 0)
            {
                return i;
            }
        }

        return -1;
    }

    public string Implode(string separator)
    {
        var sb = new StringBuilder();

        for (int i = 0; i < Count; i++)
        {
            // The separator goes only between items: ["a","b"] with ", " gives "a, b", and an
            // empty list gives an empty string.
            if (i != 0)
            {
                sb.Append(separator);
            }
            sb.Append(this[i]);
        }

        return sb.ToString();
    }

    public void Sort(StringComparison comparisonType)
    {
        Sort((a, b) => string.Compare(a, b, comparisonType));
    }
}
