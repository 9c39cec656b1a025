/*
 * Holds string settings by name and persists them in two forms. The text form has one "key: value"
 * line per entry, sorted by key; lines that begin with a space or tab continue the previous value.
 * The binary form is the "PSET1" signature, a count, then key/value pairs. The indexer normalizes
 * values and removes a key when its value normalizes to null, and Clone copies the bag by a round
 * trip through the text form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using RalviRio.Core;

internal sealed class PropertyBag : PersistentSettings
{
	private Dictionary<string, string> _dict = new Dictionary<string, string>();

	public override string this[string name]
	{
		get
		{
			// A missing key leaves value null, so the getter returns whatever StringUtil.Normalize
			// gives for null.
			string value;
			_dict.TryGetValue(name, out value);
			return StringUtil.Normalize(value);
		}
		set
		{
			// A value that normalizes to null removes the key, so entries set through the indexer
			// never hold null.
			value = StringUtil.Normalize(value);
			if (value != null)
			{
				_dict[name] = value;
			}
			else
			{
				_dict.Remove(name);
			}
		}
	}

	public IEnumerable<string> Keys => _dict.Keys;

	public int Count => _dict.Count;

	public void Clear()
	{
		_dict.Clear();
	}

	public override string ToString()
	{
		return Serialize();
	}

	public static PropertyBag Deserialize(string str)
	{
		if (str == null)
		{
			throw new ArgumentNullException("str");
		}
		PropertyBag result = new PropertyBag();
		StringReader stringReader = new StringReader(str);
		string line;
		string key = null;
		string value = null;
		while ((line = stringReader.ReadLine()) != null)
		{
			if (line.Length == 0)
			{
				continue;
			}
			// A line that does not start with whitespace begins a new entry, so the entry before
			// it is stored first. A line with no colon leaves key null, and its continuation lines
			// are then skipped.
			if (line[0] != '\t' && line[0] != ' ')
			{
				if (key != null)
				{
					result[key] = value;
				}
				key = null;
				value = null;
				int colonIndex = line.IndexOf(':');
				if (colonIndex != -1)
				{
					key = line.Substring(0, colonIndex).Trim();
					value = line.Substring(colonIndex + 1);
					// Only one space after the colon is dropped: "Name:  x" gives " x".
					if (value.Length != 0 && value[0] == ' ')
					{
						value = value.Substring(1);
					}
				}
			}
			else if (key != null)
			{
				// The continuation's first character (the space or tab) is dropped and the line is
				// joined with CRLF: "Note: a" followed by " b" gives "a\r\nb".
				value = value + "\r\n" + line.Substring(1);
			}
		}
		if (key != null)
		{
			result[key] = value;
		}
		return result;
	}

	public string Serialize()
	{
		StringBuilder stringBuilder = new StringBuilder();
		List<string> list = new List<string>(_dict.Keys);
		// Keys are sorted case-insensitively, so the text does not depend on insertion order.
		list.Sort((string a, string b) => string.Compare(a, b, StringComparison.InvariantCultureIgnoreCase));
		foreach (string item in list)
		{
			string value = _dict[item];
			if (value == null)
			{
				continue;
			}
			StringReader stringReader = new StringReader(value);
			string line = stringReader.ReadLine();
			// If ReadLine yields no line for a value, nothing is written for that key.
			if (line != null)
			{
				stringBuilder.AppendLine(item + ": " + line);
				while ((line = stringReader.ReadLine()) != null)
				{
					// A leading space marks each continuation line, which Deserialize(string)
					// strips.
					stringBuilder.AppendLine(" " + line);
				}
			}
		}
		return stringBuilder.ToString();
	}

	public void Serialize(BinaryWriter writer)
	{
		BinaryStreamHelper.WriteSignature(writer, "PSET1");
		List<string> list = new List<string>(_dict.Keys);
		// The count is followed by the pairs in dictionary order, without sorting.
		writer.Write(list.Count);
		for (int i = 0; i < list.Count; i++)
		{
			BinaryWriteHelper.MSWriteString(writer, list[i]);
			BinaryWriteHelper.MSWriteString(writer, _dict[list[i]]);
		}
	}

	public static PropertyBag Deserialize(BinaryReader reader)
	{
		BinaryStreamHelper.RequireSignature(reader, "PSET1");
		PropertyBag result = new PropertyBag();
		int count = reader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			string key = BinaryReadHelper.MSReadString(reader);
			string value = BinaryReadHelper.MSReadString(reader);
			// This writes to the dictionary directly and bypasses the normalization that the
			// indexer applies.
			result._dict[key] = value;
		}
		return result;
	}

	public PropertyBag Clone()
	{
		// Entries pass back through the indexer and are normalized again, and a key whose value
		// writes no text line is not copied.
		return Deserialize(Serialize());
	}
}
