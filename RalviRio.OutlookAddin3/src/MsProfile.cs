/*
 * Holds a profile record and a list of profiles, each with two stored forms: JSON through
 * Newtonsoft opt-in attributes, and a fixed binary layout through BinaryWriter and BinaryReader.
 * For JSON, the shadow properties prefixed with double underscores turn the char type, the
 * PropertyBag and the serialized server-side execution string into JSON-friendly shapes. The
 * binary form writes a "PROF6" signature and then the fields in a fixed order, and Deserialize
 * must read them back in that same order. ProfileCollection wraps the per-profile format with a
 * "PROL3" signature and a count, and adds lookups by id, by name and by id with version.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

/// <summary>
/// With OptIn, only members marked JsonProperty are serialized. Type, Properties and
/// ServerSideExecution reach JSON only through their shadow properties, and
/// IncludePasswordWhenSerializing is never written.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
internal sealed class ProfileInfo : IComparable<ProfileInfo>
{
	private long? _profileID;
	[JsonProperty("id")]
	public long? ProfileID
	{
		get
		{
			return this._profileID;
		}
		set
		{
			this._profileID = value;
		}
	}
	private long? _version;
	[JsonProperty("version")]
	public long? Version
	{
		get
		{
			return this._version;
		}
		set
		{
			this._version = value;
		}
	}
	private string _owner;
	[JsonProperty("owner")]
	public string Owner
	{
		get
		{
			return this._owner;
		}
		set
		{
			this._owner = value;
		}
	}

	private char _type;
	public char Type
	{
		get
		{
			return _type;
		}
		set
		{
			this._type = value;
		}
	}

	/// <summary>
	/// The setter keeps only the first character of the JSON string. An empty string throws
	/// IndexOutOfRangeException at value[0], and null throws NullReferenceException.
	/// </summary>
	[JsonProperty("type")]
	public string __JsonType
	{
		get
		{
			return this._type.ToString();
		}
		set
		{
			_type = value[0];
		}
	}
	private string _connector;
	[JsonProperty("connector")]
	public string Connector
	{
		get
		{
			return this._connector;
		}
		set
		{
			this._connector = value;
		}
	}
	private string _name;
	[JsonProperty("name")]
	public string Name
	{
		get
		{
			return this._name;
		}
		set
		{
			this._name = value;
		}
	}
	private PropertyBag _properties;


	public PropertyBag Properties
	{
		get
		{
			return this._properties;
		}
		set
		{
			this._properties = value;
		}
	}

    bool _includePasswordWhenSerializing;
    public bool IncludePasswordWhenSerializing
    {
        get
        {
            return this._includePasswordWhenSerializing;
        }
        set
        {
            this._includePasswordWhenSerializing = value;
        }
    }

	/// <summary>
	/// The getter returns a fresh copy of Properties, or an empty dictionary when there is no bag.
	/// With Replace, Json.NET hands a new dictionary to the setter instead of filling the returned
	/// copy, and the setter then rebuilds _properties from scratch.
	/// </summary>
	[JsonProperty("details", ObjectCreationHandling = ObjectCreationHandling.Replace)]
	public Dictionary<string, string> __JsonDetails
	{
		get
		{
			Dictionary<string, string> ret = new Dictionary<string, string>();
			if (this._properties != null)
			{
				foreach (string key in this._properties.Keys)
				{
					string value;
					// Only the exact, case-sensitive key "password" is masked, and only while
					// IncludePasswordWhenSerializing is false.
					if ((key == "password" && !this._includePasswordWhenSerializing))
						value = "******** (hidden)";
					else
						value = this._properties[key];
					ret[key] = value;
				}
			}
			return ret;
		}
		set
		{
			this._properties = new PropertyBag();
			foreach (KeyValuePair<string, string> val in value)
			{
				this._properties[val.Key] = val.Value;
			}
		}
	}

	private string _serverSideExecution;
	public string ServerSideExecution
	{
		get
		{
			return this._serverSideExecution;
		}
		set
		{
			this._serverSideExecution = value;
		}
	}

	/// <summary>
	/// ServerSideExecution stores a PropertyBag as a serialized string. This property parses that
	/// string into a dictionary on read and re-serializes the incoming dictionary on write, and
	/// null maps to null in both directions.
	/// </summary>
	[JsonProperty("serverSideExecution", ObjectCreationHandling = ObjectCreationHandling.Replace)]
	public Dictionary<string, string> __JsonServerSideExecution
	{
		get
		{
			if (this._serverSideExecution != null)
			{
				var dict = new Dictionary<string, string>();
				var h = PropertyBag.Deserialize(this._serverSideExecution);
				foreach (string key in h.Keys)
				{
					dict[key] = h[key];
				}
				return dict;
			}
			return null;
		}
		set
		{
			if (value != null)
			{
				var h = new PropertyBag();
				foreach (KeyValuePair<string, string> val in value)
				{
					h[val.Key] = val.Value;
				}
				this._serverSideExecution = h.Serialize();
			}
			else
			{
				this._serverSideExecution = null;
			}
		}
	}

	/// <summary>
	/// Each nullable id or version and the property bag is preceded by a bool presence flag. The
	/// server-side execution string goes through BinaryWriteHelper rather than BinaryStreamHelper,
	/// so the reader must use the matching MS read helper.
	/// </summary>
	public void Serialize(BinaryWriter writer)
	{
		BinaryStreamHelper.WriteSignature(writer, "PROF6");
		if (this._profileID.HasValue)
		{
			writer.Write(true);
			writer.Write(this._profileID.Value);
		}
		else
			writer.Write(false);
		if (this._version.HasValue)
		{
			writer.Write(true);
			writer.Write(this._version.Value);
		}
		else
			writer.Write(false);
		BinaryStreamHelper.WriteString(writer, this._owner);
		writer.Write(this._type);
		BinaryStreamHelper.WriteString(writer, this._connector);
		BinaryStreamHelper.WriteString(writer, this._name);
		if (this._properties != null)
		{
			writer.Write(true);
			this._properties.Serialize(writer);
		}
		else
			writer.Write(false);
		BinaryWriteHelper.MSWriteString(writer, this._serverSideExecution);
	}

	/// <summary>
	/// Reads the fields in exactly the order Serialize writes them, after RequireSignature checks
	/// "PROF6". IncludePasswordWhenSerializing is not stored, so it starts as false.
	/// </summary>
	public static ProfileInfo Deserialize(BinaryReader reader)
	{
		ProfileInfo ret = new ProfileInfo();
		BinaryStreamHelper.RequireSignature(reader, "PROF6");
		if (reader.ReadBoolean())
			ret._profileID = reader.ReadInt64();
		if (reader.ReadBoolean())
			ret._version = reader.ReadInt64();
		ret._owner = BinaryStreamHelper.ReadString(reader);
		ret._type = reader.ReadChar();
		ret._connector = BinaryStreamHelper.ReadString(reader);
		ret._name = BinaryStreamHelper.ReadString(reader);
		if (reader.ReadBoolean())
			ret._properties = PropertyBag.Deserialize(reader);
		ret._serverSideExecution = BinaryReadHelper.MSReadString(reader);
		return ret;
	}

	/// <summary>
	/// Compares names case-insensitively using the invariant culture. other must not be null,
	/// because other._name is read directly.
	/// </summary>
	public int CompareTo(ProfileInfo other)
	{
		return String.Compare(this._name, other._name, StringComparison.InvariantCultureIgnoreCase);
	}

	/// <summary>
	/// Owners count only when both are non-null. For example, owners "a" and null with names "x"
	/// and "y" are ordered by name alone.
	/// </summary>
	public static int CompareByOwnerAndName(ProfileInfo x, ProfileInfo y)
	{
		int ret;
		if (x._owner != null && y._owner != null)
		{
			ret = String.Compare(x._owner, y._owner, StringComparison.CurrentCultureIgnoreCase);
			if (ret != 0)
				return ret;
		}
		return String.Compare(x._name, y._name, StringComparison.CurrentCultureIgnoreCase);
	}

	/// <summary>
	/// Properties goes through PropertyBag.Clone, while the other fields are assigned directly.
	/// IncludePasswordWhenSerializing is not copied and is false on the clone.
	/// </summary>
	public ProfileInfo Clone()
	{
		return new ProfileInfo
		{
			_profileID = this._profileID,
			_version = this._version,
			_owner = this._owner,
			_type = this._type,
			_connector = this._connector,
			_name = this._name,
			_properties = _properties != null ? this._properties.Clone() : null,
			_serverSideExecution = this._serverSideExecution
		};
	}
}

internal sealed class ProfileCollection : List<ProfileInfo>
{
	/// <summary>
	/// Layout is the signature, then an Int32 count, then each profile in list order.
	/// </summary>
	public void Serialize(BinaryWriter writer)
	{
		BinaryStreamHelper.WriteSignature(writer, "PROL3");
		Int32 n = this.Count;
		writer.Write(n);
		for (Int32 i = 0; i < n; ++i)
			this[i].Serialize(writer);
	}

	public static ProfileCollection Deserialize(BinaryReader reader)
	{
		ProfileCollection ret = new ProfileCollection();
		BinaryStreamHelper.RequireSignature(reader, "PROL3");
		for (Int32 n = reader.ReadInt32(), i = 0; i < n; ++i)
			ret.Add(ProfileInfo.Deserialize(reader));
		return ret;
	}

	/// <summary>
	/// Returns the first match in list order. A profile whose ProfileID is null never matches,
	/// because a lifted == with null is false.
	/// </summary>
	public ProfileInfo FindByProfileID(Int64 id, Boolean throwOnError)
	{
		foreach (ProfileInfo prof in this)
		{
			if (prof.ProfileID == id)
				return prof;
		}
		if (throwOnError)
			throw new Exception("Profile not found.");
		else
			return null;
	}

	/// <summary>
	/// Returns the first profile whose name matches case-insensitively under the invariant culture.
	/// </summary>
	public ProfileInfo FindByName(string name, Boolean throwOnError)
	{
		foreach (ProfileInfo prof in this)
		{
			if (String.Compare(prof.Name, name, StringComparison.InvariantCultureIgnoreCase) == 0)
				return prof;
		}
		if (throwOnError)
			throw new Exception("Profile not found.");
		else
			return null;
	}

	/// <summary>
	/// Both values must be equal, so a profile with a null ProfileID or Version never counts.
	/// </summary>
	public Boolean Contains(Int64 profileID, Int64 version)
	{
		return FindIndex(m => m.ProfileID == profileID && m.Version == version) != -1;
	}
}
