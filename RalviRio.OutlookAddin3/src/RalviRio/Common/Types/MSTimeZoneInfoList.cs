/*
 * A list of time zone entries that can look one up by identifier and write itself to a
 * BinaryWriter. ReadFrom reads it back using the same layout.
 */
using RalviRio.Common.Types.Compliance;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace RalviRio.Common.Types
{
    public sealed class MSTimeZoneInfoList : List<MSTimeZoneInfo>
    {
        /// <summary>
        /// The ids "LocalTime" and "UtcTime" select the first entry flagged Local or Utc; any other
        /// id is compared exactly with ID. When throwIfNeccessary is false, a miss returns null
        /// instead of throwing.
        /// </summary>
        public MSTimeZoneInfo GetByDisplayName(string id, bool throwIfNeccessary = true)
        {
            MSTimeZoneInfo result = null;

            switch (id)
            {
                case "LocalTime":
                    result = this.FirstOrDefault(t => t.Local);
                    break;
                case "UtcTime":
                    result = this.FirstOrDefault(t => t.Utc);
                    break;
                default:
                    result = this.FirstOrDefault(t => t.ID == id);
                    break;
            }

            if ((result == null) && throwIfNeccessary)
                throw new ArgumentException(string.Format("The specified time zone {0} is not valid.", id), nameof(id));

            return result;
        }

        public void WriteTo([NotNull] System.IO.BinaryWriter writer)
        {
            Assert.IsNotNull(writer, nameof(writer));

            var length = this.Count;

            // The layout is an Int32 count followed by each entry's own record, and ReadFrom
            // depends on exactly this order.
            writer.Write(length);

            for (int i = 0; i < length; i++)
            {
                this[i].WriteTo(writer);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static MSTimeZoneInfoList ReadFrom([NotNull]System.IO.BinaryReader reader)
        {
            var settings = new MSTimeZoneInfoList();

            Assert.IsNotNull(reader, nameof(reader));

            // The count read here drives the loop directly, so a count of zero or a negative count
            // yields an empty list.
            var count = reader.ReadInt32();

            for (int i = 0; i < count; i++)
            {
                settings.Add(MSTimeZoneInfo.ReadFrom(reader));
            }

            return settings;
        }
    }
}
