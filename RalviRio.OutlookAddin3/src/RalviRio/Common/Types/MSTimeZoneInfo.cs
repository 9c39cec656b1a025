using System;
using System.IO;

namespace RalviRio.Common.Types
{
    public sealed class MSTimeZoneInfo
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The identifier.</value>
        public string ID
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the name of the display.
        /// </summary>
        /// <value>The name of the display.</value>
        public string DisplayName
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this is a local.
        /// </summary>
        /// <value><c>true</c> if local; otherwise, <c>false</c>.</value>
        public bool Local
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this is a UTC.
        /// </summary>
        /// <value><c>true</c> if UTC; otherwise, <c>false</c>.</value>
        public bool Utc
        {
            get; set;
        }

        /// <summary>
        /// The parameterless constructor is used by Deserialize, which sets every property
        /// afterwards.
        /// </summary>
        public MSTimeZoneInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MSTimeZoneInfo"/> record class.
        /// </summary>
        /// <param name="timeZoneInfo">The time zone information.</param>
        public MSTimeZoneInfo(TimeZoneInfo timeZoneInfo)
        {
            ID = timeZoneInfo.Id;
            DisplayName = timeZoneInfo.DisplayName;
            // Flags compare ids only. They reflect the machine that created the object, not the
            // one reading it.
            Local = timeZoneInfo.Id == TimeZoneInfo.Local.Id;
            Utc = timeZoneInfo.Id == TimeZoneInfo.Utc.Id;
        }

        /// <summary>
        /// From the MSTimeZoneInfo to System.TimeZoneInfo 
        /// </summary>
        /// <returns>System.TimeZoneInfo.</returns>
        public TimeZoneInfo ConvertToSystemTimeZoneInfo()
        {
            // Throws if the id is not a time zone known on this machine.
            return TimeZoneInfo.FindSystemTimeZoneById(ID);
        }

        /// <summary>
        /// Serializes the specified writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void Serialize(BinaryWriter writer)
        {
            // Deserialize must read the fields in exactly this order, after the same type marker.
            // BinaryWriter throws on a null ID or DisplayName.
            BinaryStreamHelper.WriteSignature(writer, "MSTimeZoneInfo");

            writer.Write(this.ID);
            writer.Write(this.DisplayName);
            writer.Write(this.Local);
            writer.Write(this.Utc);
        }

        /// <summary>
        /// Deserializes the specified reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>MSTimeZoneInfo.</returns>
        public static MSTimeZoneInfo Deserialize(BinaryReader reader)
        {
            var record = new MSTimeZoneInfo();

            BinaryStreamHelper.RequireSignature(reader, "MSTimeZoneInfo");

            record.ID = reader.ReadString();
            record.DisplayName = reader.ReadString();
            record.Local = reader.ReadBoolean();
            record.Utc = reader.ReadBoolean();

            return record;
        }
    }
}
