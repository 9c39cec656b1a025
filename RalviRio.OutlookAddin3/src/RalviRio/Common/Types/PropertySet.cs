using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using ValueFormatConversionUtilities = RalviRio.Common.Types.ValueFormatConversionUtilities;

namespace RalviRio.Common.Types
{
	/// <summary>
	/// A collection of key-value pairs in memory.
	/// </summary>
	public sealed class PropertySet : PropertySetBase
	{
		/// <summary>
		/// Clears this property set.
		/// </summary>
		public void Clear()
		{
			m_Properties.Clear();
		}
		
		/// <summary>
		/// Gets or sets a string value identified by its key.
		/// </summary>
		/// <param name="key">The key that identifies the property.</param>
		/// <returns>The value associated with the key or null if the property does not exist.</returns>
		public override string this[string key] {
			get {
				string value;
				// A missing key leaves value null, and the getter returns it after the same
				// normalization the setter applies.
				m_Properties.TryGetValue(key, out value);
				return ValueFormatConversionUtilities.EnsureValidValueString(value);
			}
			set {
				value = ValueFormatConversionUtilities.EnsureValidValueString(value);
				// Null is never stored; setting null removes the key, so Count and Keys only
				// include non-null entries.
				if (value != null) {
					m_Properties[key] = value;
				} else {
					m_Properties.Remove(key);
				}
			}
		}
		
		/// <summary>
		/// Gets an enumerator with which all keys can be enumerated in a read-only fashion.
		/// </summary>
		public IEnumerable<string> Keys {
			get { return m_Properties.Keys; }
		}
		
		/// <summary>
		/// Gets the number of properties in this property set.
		/// </summary>
		public int Count {
			get { return m_Properties.Count; }
		}
		
		/// <summary>
		/// Serializes this property set.
		/// </summary>
		/// <returns>The serialized string.</returns>
		public override string ToString()
		{
			return Serialize();
		}
		
		/// <summary>
		/// Parses a serialized property set.
		/// </summary>
		/// <param name="serializedPropertySet">The serialized property set.</param>
		/// <returns>The specified property set.</returns>
		public static PropertySet Parse(string serializedPropertySet)
		{
			if (serializedPropertySet == null) {
				throw new ArgumentNullException("serializedPropertySet");
			}
			
			PropertySet result = new PropertySet();
			
			StringReader r = new StringReader(serializedPropertySet);
			string key = null, value = null;
			string line;
			while ((line = r.ReadLine()) != null) {
				if (line.Length == 0) {
					continue;
				}
				
				// A line that starts with a tab or space continues the previous value. Any other
				// line starts a new "key: value" entry and stores the entry before it.
				if (line[0] != '\t' && line[0] != ' ') {
					if (key != null) {
						result[key] = value;
					}
					key = null;
					value = null;
					int pos = line.IndexOf(':');
					// A line without ':' ends the current entry and is dropped, along with any
					// continuation lines after it.
					if (pos != -1) {
						key = line.Substring(0, pos).Trim();
						value = line.Substring(pos + 1);
						// Only the one space written after the colon by Serialize is removed, so
						// leading spaces that belong to the value survive.
						if (value.Length != 0 && value[0] == ' ') {
							value = value.Substring(1);
						}
					}
				} else {
					if (key != null) {
						// The continuation marker is the first character only; deeper indentation
						// stays part of the value.
						value += @"
" + line.Substring(1);
					}
				}
			}
			if (key != null) {
				result[key] = value;
			}
			
			return result;
		}
		
		/// <summary>
		/// Serializes this property set.
		/// </summary>
		/// <returns>The serialization of this property set.</returns>
		public string Serialize()
		{
			StringBuilder result = new StringBuilder();
 			
 			List<string> sortedKeys = new List<string>(m_Properties.Keys);
 			// Keys are sorted so the output is stable. Since Parse only ever stores the last value
 			// seen for a key, keys that differ only in case keep their own lines.
 			sortedKeys.Sort(delegate(string a, string b) { return String.Compare(a, b, StringComparison.InvariantCultureIgnoreCase); });
			foreach (string key in sortedKeys) {
				string value = m_Properties[key];
				if (value == null) {
					continue;
				}
				StringReader r = new StringReader(value);
				string line = r.ReadLine();
				// An empty value gives no line at all, so it is lost when parsed back. Blank lines
				// inside a value also disappear, because Parse skips empty lines.
				if (line != null) {
					result.AppendLine(key + @": " + line);
					while ((line = r.ReadLine()) != null) {
						result.AppendLine(@" " + line);
					}
				}
			}
			
			return result.ToString();
		}
		
		/// <summary>
		/// Serializes this property set.
		/// </summary>
		/// <param name="w">The destination.</param>
		public void Serialize(BinaryWriter w)
		{
			SerializationHeader.Write(w, @"PropertySet");
			
			// The binary form is not sorted and writes raw values; Deserialize stores them
			// directly, without the normalization the indexer applies.
			List<string> keys = new List<string>(m_Properties.Keys);
			w.Write(keys.Count);
			for (int i = 0; i != keys.Count; ++i) {
				Version1Writer.Write1(w, keys[i]);
				Version1Writer.Write1(w, m_Properties[keys[i]]);
			}
		}
		
		/// <summary>
		/// Deserializes a serialized property set.
		/// </summary>
		/// <param name="r">The serialized property set.</param>
		/// <returns>The deserialized property set.</returns>
		public static PropertySet Deserialize(BinaryReader r)
		{
			SerializationHeader.Verify(r, @"PropertySet");
			
			PropertySet result = new PropertySet();
			
			int entryCount = r.ReadInt32();
			for (int i = 0; i < entryCount; ++i) {
				string key = Version1Reader.Read1(r);
				string value = Version1Reader.Read1(r);
				result.m_Properties[key] = value;
			}
			
			return result;
		}
		
		/// <summary>
		/// Clones this property set.
		/// </summary>
		/// <returns>The cloned property set.</returns>
		public PropertySet Clone()
		{
			// The clone goes through text, so it inherits the text format's losses: empty values
			// and blank lines inside values do not survive.
			return Parse(Serialize());
		}
		
		private Dictionary<string, string> m_Properties = new Dictionary<string, string>();
	}
}
