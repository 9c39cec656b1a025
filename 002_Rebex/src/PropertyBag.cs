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
			string value;
			_dict.TryGetValue(name, out value);
			return StringUtil.Normalize(value);
		}
		set
		{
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
		string text;
		string text2 = null;
		string text3 = null;
		while ((text = stringReader.ReadLine()) != null)
		{
			// Empty lines are skipped, so a value can never contain an empty line after a round
			// trip through text.
			if (text.Length == 0)
			{
				continue;
			}
			if (text[0] != '\t' && text[0] != ' ')
			{
				// The pending key is stored only when the next key line begins, or after the loop
				// for the last one.
				if (text2 != null)
				{
					result[text2] = text3;
				}
				text2 = null;
				text3 = null;
				// A non-indented line without a colon clears the pending key, so continuation
				// lines after it are dropped.
				int num = text.IndexOf(':');
				if (num != -1)
				{
					text2 = text.Substring(0, num).Trim();
					text3 = text.Substring(num + 1);
					// Only one space after the colon is dropped, so any further leading spaces
					// stay part of the value.
					if (text3.Length != 0 && text3[0] == ' ')
					{
						text3 = text3.Substring(1);
					}
				}
			}
			else if (text2 != null)
			{
				// A line starting with a tab or space continues the previous value; its first
				// character is dropped and the line is joined with CRLF. Continuation lines seen
				// before any key are ignored.
				text3 = text3 + "\r\n" + text.Substring(1);
			}
		}
		if (text2 != null)
		{
			result[text2] = text3;
		}
		return result;
	}

	public string Serialize()
	{
		StringBuilder stringBuilder = new StringBuilder();
		List<string> list = new List<string>(_dict.Keys);
		// Keys are written in case-insensitive invariant order so the text output is stable.
		list.Sort((string a, string b) => string.Compare(a, b, StringComparison.InvariantCultureIgnoreCase));
		foreach (string item in list)
		{
			string text = _dict[item];
			if (text == null)
			{
				continue;
			}
			StringReader stringReader = new StringReader(text);
			// An empty value yields no line at all, so the key disappears from the text form.
			string text2 = stringReader.ReadLine();
			if (text2 != null)
			{
				stringBuilder.AppendLine(item + ": " + text2);
				while ((text2 = stringReader.ReadLine()) != null)
				{
					// Each later line gets one leading space, which Deserialize strips again.
					stringBuilder.AppendLine(" " + text2);
				}
			}
		}
		return stringBuilder.ToString();
	}

	public void Serialize(BinaryWriter writer)
	{
		BinaryStreamHelper.WriteSignature(writer, "PSET1");
		List<string> list = new List<string>(_dict.Keys);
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
		int num = reader.ReadInt32();
		for (int i = 0; i < num; i++)
		{
			string key = BinaryReadHelper.MSReadString(reader);
			string value = BinaryReadHelper.MSReadString(reader);
			// Writes the dictionary directly, so values are not normalized as they would be
			// through the indexer.
			result._dict[key] = value;
		}
		return result;
	}

	public PropertyBag Clone()
	{
		// Round-trips through the text form, so the copy follows the text rules for empty values
		// and line breaks.
		return Deserialize(Serialize());
	}
}
