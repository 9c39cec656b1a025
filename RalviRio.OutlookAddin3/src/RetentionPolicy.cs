/*
 * Describes one retention rule: name, order, enabled state, optional search criteria, a period
 * count with a unit, an optional reference-date basis and a delete flag. It maps to JSON with
 * opt-in members and also to a binary form that starts with "RULE3". Range checks on these values
 * are made in RetentionPolicyList.Validate, not here.
 */
using System.IO;
using RalviRio.Common.Types;
using Newtonsoft.Json;

/// <summary>
/// ItemRequired makes each opted-in property required in JSON unless the property overrides it;
/// Name and SearchCriteria may be null, and ReferenceDateType may be left out.
/// </summary>
[JsonObject(MemberSerialization.OptIn, ItemRequired = Required.Always)]
internal sealed class RetentionPolicy
{
	public static readonly string Signature = "RULE3";

	/// <summary>
	/// Validate accepts Period from 1 to this value.
	/// </summary>
	public static readonly int MaximumPeriod = 9999;

	/// <summary>
	/// This cap applies only when PeriodInterval is Year.
	/// </summary>
	public static readonly int MaximumYears = 1000;

	private DateInterval _periodInterval = DateInterval.None;

	[JsonProperty("name", Required = Required.AllowNull)]
	public string Name { get; set; }

	[JsonProperty("order")]
	public int Order { get; set; }

	[JsonProperty("enabled")]
	public bool Enabled { get; set; }

	[JsonProperty("searchCriteria", Required = Required.AllowNull)]
	public RetentionSearchCriteria SearchCriteria { get; set; }

	[JsonProperty("period")]
	public int Period { get; set; }

	[JsonProperty("periodInterval")]
	[JsonConverter(typeof(DateIntervalJsonConverter))]
	public DateInterval PeriodInterval
	{
		get
		{
			return _periodInterval;
		}
		set
		{
			_periodInterval = value;
		}
	}

	[JsonProperty("referenceDateType", Required = Required.Default)]
	public RetentionDateBasis? ReferenceDateType { get; set; }

	[JsonProperty("delete")]
	public bool Delete { get; set; }

	public void Serialize(BinaryWriter writer)
	{
		BinaryStreamHelper.WriteSignature(writer, Signature);
		BinaryWriteHelper.MSWriteString(writer, Name);
		writer.Write(Period);
		// The interval is stored as its integer value and cast back on read without a range check.
		writer.Write((int)PeriodInterval);
		BinaryWriteHelper.MSWriteNullableInt32(writer, (int?)ReferenceDateType);
		writer.Write(Enabled);
		writer.Write(Order);
		writer.Write(Delete);
		// A 1 or 0 marker says whether criteria follow, and Deserialize reads criteria only when
		// the marker is 1.
		writer.Write((SearchCriteria != null) ? 1 : 0);
		if (SearchCriteria != null)
		{
			SearchCriteria.Serialize(writer);
		}
	}

	public static RetentionPolicy Deserialize(BinaryReader reader)
	{
		BinaryStreamHelper.RequireSignature(reader, Signature);
		RetentionPolicy policy = new RetentionPolicy();
		policy.Name = BinaryReadHelper.MSReadString(reader);
		policy.Period = reader.ReadInt32();
		policy.PeriodInterval = (DateInterval)reader.ReadInt32();
		policy.ReferenceDateType = (RetentionDateBasis?)BinaryReadHelper.MSReadNullableInt32(reader);
		policy.Enabled = reader.ReadBoolean();
		policy.Order = reader.ReadInt32();
		policy.Delete = reader.ReadBoolean();
		if (reader.ReadInt32() == 1)
		{
			policy.SearchCriteria = RetentionSearchCriteria.Deserialize(reader);
		}
		return policy;
	}

	public override string ToString()
	{
		// A disabled policy shows only its name.
		if (Enabled)
		{
			return string.Format("name={0}, order={1}, period={2}, delete={3}", Name, Order, Period, Delete);
		}
		return "name=" + Name + " (disabled)";
	}
}
