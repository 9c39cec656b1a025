using System;
using System.Globalization;
using System.Text;

/// <summary>
/// A store of named text values with typed reads and writes on top. Booleans are kept as "1" or
/// "0", numbers, times and time spans in the invariant culture (times as ISO 8601 UTC), nested sets in the
/// text form of PropertyBag and passwords as Base64 of their UTF-8 bytes. Writing null removes
/// the value; typed reads return null when the value is missing.
/// </summary>
internal abstract class PersistentSettings : IPropertyReader, IPropertyWriter
{
	public abstract string this[string name] { get; set; }

	/// <summary>
	/// Writes a value and says why; a store that keeps a history records the reason with it.
	/// </summary>
	public virtual void WriteWithReason(string name, string value, string reason)
	{
		this[name] = value;
	}

	public string ReadString(string name)
	{
		return this[name];
	}

	public bool? ReadBoolean(string name)
	{
		string value = this[name];
		if (value == null)
			return null;
		return value != "0" && !string.Equals(value, "false", StringComparison.OrdinalIgnoreCase);
	}

	public DateTime? ReadDateTime(string name)
	{
		string value = this[name];
		if (value == null)
			return null;
		return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
	}

	public int? ReadInt32(string name)
	{
		string value = this[name];
		return value == null ? (int?)null : int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

	public long? ReadInt64(string name)
	{
		string value = this[name];
		return value == null ? (long?)null : long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

	public TimeSpan? ReadTimeSpan(string name)
	{
		string value = this[name];
		return value == null ? (TimeSpan?)null : TimeSpan.Parse(value, CultureInfo.InvariantCulture);
	}

	public PropertyBag ReadPropertySet(string name)
	{
		string value = this[name];
		return value == null ? null : PropertyBag.Deserialize(value);
	}

	public string ReadPassword(string name)
	{
		string value = this[name];
		return value == null ? null : Encoding.UTF8.GetString(Convert.FromBase64String(value));
	}

	public void Write(string name, string value)
	{
		this[name] = value;
	}

	public void Write(string name, bool? value)
	{
		this[name] = value == null ? null : value.Value ? "1" : "0";
	}

	public void Write(string name, long? value)
	{
		this[name] = value == null ? null : value.Value.ToString(CultureInfo.InvariantCulture);
	}

	public void Write(string name, DateTime? value)
	{
		this[name] = value == null ? null : DateTimeConverter.SerializeDateISO(value.Value);
	}

	public void Write(string name, TimeSpan? value)
	{
		this[name] = value == null ? null : value.Value.ToString("c", CultureInfo.InvariantCulture);
	}

	public void Write(string name, PropertyBag value)
	{
		this[name] = value == null ? null : value.Serialize();
	}

	public void WritePassword(string name, string password)
	{
		this[name] = password == null ? null : Convert.ToBase64String(Encoding.UTF8.GetBytes(password));
	}
}
