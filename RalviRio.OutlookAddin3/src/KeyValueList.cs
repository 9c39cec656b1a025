/*
 * Maps keys to values with two parallel lists, where keys[i] pairs with values[i], and searches
 * them linearly on each get and set.
 */
using System;
using System.Collections.Generic;

internal sealed class KeyValueList<TKey, TValue>
{
	public KeyValueList()
	{
	}

	List<TKey> keys = new List<TKey>();
	List<TValue> values = new List<TValue>();

	public TKey[] Keys
	{
		get { return this.keys.ToArray(); }
	}

	public TValue[] Values
	{
		get { return this.values.ToArray(); }
	}

	/// <summary>
	/// Matches only when the stored key implements IComparable and compares as 0. Other keys, and
	/// null keys, never match: the getter returns default(TValue) for them and the setter appends a
	/// new pair each time.
	/// </summary>
	protected bool Compare(TKey value1, TKey value2)
	{
		IComparable comparable = value1 as IComparable;

		if (comparable == null)
			return false;

		if (comparable.CompareTo(value2) == 0)
			return true;

		return false;
	}

	public TValue this[TKey key]
	{
		get
		{
			for (int i = 0; i < keys.Count; ++i)
			{
				if (this.Compare(this.keys[i], key) == true)
					return this.values[i];
			}

			return default(TValue);
		}
		set
		{
			for (int i = 0; i < keys.Count; ++i)
			{
				if (this.Compare(this.keys[i], key) == true)
				{
					this.values[i] = value;
					return;
				}
			}

			this.keys.Add(key);
			this.values.Add(value);
		}
	}
}
