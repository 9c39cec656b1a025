using System;
using System.IO;
using Newtonsoft.Json;

namespace RalviRio.Common.Types
{
	/// <summary>
	/// Represents a retention policy for the task manager.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn, ItemRequired=Required.Always)]
	public sealed class RetentionPolicy
	{
		/// <summary>
		/// The type name.
		/// </summary>
		public static readonly string TypeName = @"4D2E2C0B-1886-439b-9F57-4C96663FC3CE";

		/// <summary>
		/// The largest search ID that retention policies may use.
		/// </summary>
		public static readonly int MaximumSearchId = 9999;
		
		/// <summary>
		/// The lowest search ID that retention policies may use.
		/// </summary>
		public static readonly int MinimumSearchId = 1000;

		private string m_Name;
		private int m_Order;
		private bool m_Enabled;
		private Search m_SearchCriteria;
		private int m_Period;
		private PeriodInterval m_PeriodInterval = PeriodInterval.Unknown;
		private bool m_Delete;

		/// <summary>
		/// Gets or sets the profile name.
		/// </summary>
		[JsonProperty("name", Required=Required.AllowNull)]
		public string Name {
			get { return m_Name; }
			set { m_Name = value; }
		}
		
		/// <summary>
		/// Gets or sets the execution order. Profiles execute in ascending order.
		/// </summary>
		[JsonProperty("order")]
		public int Order {
			get { return m_Order; }
			set { m_Order = value; }
		}
		
		/// <summary>
		/// Gets or sets a boolean value indicating whether the profile is enabled and will be used at task execution time.
		/// </summary>
		[JsonProperty("enabled")]
		public bool Enabled {
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}
		
		/// <summary>
		/// Gets or sets which messages the profile targets for deletion. Messages that do not meet any of the recognized retention policy profiles' search criteria never get deleted.
		/// </summary>
		[JsonProperty("searchCriteria", Required=Required.AllowNull)]
		public Search SearchCriteria {
			get {
				return m_SearchCriteria;
			}
			set {
				m_SearchCriteria = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the period after which messages that meet the criteria are considered expired.
		/// </summary>
		[JsonProperty("period")]
		public int Period {
			get { return m_Period; }
			set { m_Period = value; }
		}
		
		/// <summary>
		/// Gets or sets the interval of the period.
		/// </summary>
		[JsonProperty("periodInterval")]
		[JsonConverter(typeof(PeriodIntervalJsonConverter))]
		public PeriodInterval PeriodInterval {
			get { return m_PeriodInterval; }
			set { m_PeriodInterval = value; }
		}
		
		/// <summary>
		/// Gets or sets a boolean value indicating whether matched email messages will be deleted.
		/// </summary>
		[JsonProperty("delete")]
		public bool Delete {
			get { return m_Delete; }
			set { m_Delete = value; }
		}
		
		/// <summary>
		/// Writes the serialized representation of this retention policy.
		/// </summary>
		/// <param name="w">The destination.</param>
		public void Serialize(BinaryWriter w)
		{
			// The field order must match Deserialize exactly. Changing it breaks existing streams,
			// since the header only checks the type name.
			SerializationHeader.Write(w, TypeName);
			Version1Writer.Write1(w, Name);
			w.Write(Period);
			w.Write((int)PeriodInterval);
			w.Write(Enabled);
			w.Write(Order);
			w.Write(Delete);
			// Presence is written as an Int32 flag, not a Boolean; Deserialize expects exactly 1
			// to mean present.
			w.Write(SearchCriteria != null ? 1 : 0);
			if (SearchCriteria != null) {
				SearchCriteria.Serialize(w);
			}
		}

		/// <summary>
		/// Deserializes a serialized retention policy.
		/// </summary>
		/// <param name="r">The source.</param>
		/// <returns>A RetentionPolicy object.</returns>
		public static RetentionPolicy Deserialize(BinaryReader r)
		{
			SerializationHeader.Verify(r, TypeName);
			RetentionPolicy result = new RetentionPolicy();
			result.Name = Version1Reader.Read1(r);
			result.Period = r.ReadInt32();
			result.PeriodInterval = (PeriodInterval)r.ReadInt32();
			result.Enabled = r.ReadBoolean();
			result.Order = r.ReadInt32();
			result.Delete = r.ReadBoolean();
			bool searchCriteriaIsNonNull = r.ReadInt32() == 1;
			if (searchCriteriaIsNonNull) {
				result.SearchCriteria = Search.Deserialize(r);
			}
			return result;
		}
		
		/// <summary>
		/// Returns a string representation of this retention policy.
		/// </summary>
		/// <returns>A string representing the retention policy.</returns>
		public override string ToString()
		{
			if (Enabled) {
				// The text always says "days", whatever PeriodInterval is set to.
				return String.Format(@"""{0}"" (order: {1}, exp: {2} days, delete: {3})", Name, Order, Period, Delete);
			} else {
				return @"""" + Name + @""" (disabled)";
			}
		}
	}
}
