/*
 * Holds a string-keyed bag of values in a ConcurrentDictionary, so callers on several threads can
 * read and write it. Add overwrites an existing key instead of failing, and GetValue reports
 * presence and value together.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Rebex.IO.FileSystem.Internal
{
	internal class ExtendedProperties : IEnumerable, IReadOnlyExtendedProperties
	{
		private readonly ConcurrentDictionary<string, object> _values;

		public ExtendedProperties()
		{
			_values = new ConcurrentDictionary<string, object>();
		}

		public int Count
		{
			get
			{
				return _values.Count;
			}
		}

		public ICollection<string> Keys
		{
			get
			{
				return _values.Keys;
			}
		}

		public ICollection<object> Values
		{
			get
			{
				return _values.Values;
			}
		}

		public object this[string key]
		{
			get
			{
				// A missing key throws KeyNotFoundException here; GetValue is the non-throwing
				// lookup.
				return _values[key];
			}
			set
			{
				_values[key] = value;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable)_values).GetEnumerator();
		}

		public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
		{
			return _values.GetEnumerator();
		}

		public void Add(string key, object value)
		{
			// A duplicate key replaces the old value, so Add never throws on a repeated key.
			_values.AddOrUpdate(key, value, (_, oldValue) => value);
		}

		public bool ContainsKey(string key)
		{
			return _values.ContainsKey(key);
		}

		public bool Remove(string key)
		{
			object outValue;
			return _values.TryRemove(key, out outValue);
		}

		public Tuple<bool, object> GetValue(string key)
		{
			object value;
			// A missing key gives (false, null), so only the flag tells a stored null from an
			// absent key.
			return Tuple.Create(_values.TryGetValue(key, out value), value);
		}
	}
}
