/*
 * Declares a read-only, string-keyed property bag with an indexer, key and value collections, a
 * ContainsKey test and enumeration of key-value pairs.
 */
using System.Collections.Generic;

namespace Rebex.IO.FileSystem.Internal
{
  internal interface IReadOnlyExtendedProperties
  {
    object this[string key] { get; }

    ICollection<string> Keys { get; }

    ICollection<object> Values { get; }

    bool ContainsKey(string key);

    IEnumerator<KeyValuePair<string, object>> GetEnumerator();
  }
}
