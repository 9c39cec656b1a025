using System;
using System.Globalization;
using Newtonsoft.Json;

/// <summary>
/// Writes a UTC time as ISO 8601 text with a "Z" ("2020-05-06T07:08:09.0000000Z") and reads such
/// text back as a UTC time. A local time is turned into UTC first; an unspecified one is taken as UTC.
/// </summary>
internal sealed class DateTimeConverter : JsonConverter {

	public override bool CanConvert(Type objectType) {
		return objectType == typeof(DateTime) || objectType == typeof(DateTime?);
	}

	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
		if (value == null) {
			writer.WriteNull();
			return;
		}
		writer.WriteValue(SerializeDateISO((DateTime)value));
	}

	/// <summary>
	/// The ISO 8601 text of a time in UTC, for example "2020-05-06T07:08:09.0000000Z".
	/// </summary>
	public static string SerializeDateISO(DateTime time) {
		if (time.Kind == DateTimeKind.Local) {
			time = time.ToUniversalTime();
		}
		return DateTime.SpecifyKind(time, DateTimeKind.Utc).ToString("o", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The UTC time of a mail header date ("Tue, 1 Jul 2003 10:52:37 +0200"), or null when the
	/// text is none.
	/// </summary>
	public static DateTime? SafeParseInetDate(string text) {
		try {
			return RalviRio.Common.Text.RfcDateParser.ParseUtc(text);
		}
		catch (FormatException) {
			return null;
		}
		catch (ArgumentException) {
			return null;
		}
	}

	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
		if (reader.TokenType == JsonToken.Null) {
			if (objectType == typeof(DateTime?)) {
				return null;
			}
			throw new JsonSerializationException("Cannot convert null to DateTime.");
		}
		if (reader.TokenType == JsonToken.Date) {
			// The reader has parsed the text itself already.
			var parsed = (DateTime)reader.Value;
			return parsed.Kind == DateTimeKind.Local ? parsed.ToUniversalTime() : DateTime.SpecifyKind(parsed, DateTimeKind.Utc);
		}
		if (reader.TokenType != JsonToken.String) {
			throw new JsonSerializationException("Unexpected token " + reader.TokenType + " for a date.");
		}
		return Deserialize((string)reader.Value);
	}

	/// <summary>
	/// The stored text of a time, as SerializeDateISO writes it.
	/// </summary>
	public static string Serialize(DateTime time) {
		return SerializeDateISO(time);
	}

	/// <summary>
	/// The UTC time of a stored text; text without a zone is taken as UTC.
	/// </summary>
	public static DateTime Deserialize(string text) {
		return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
	}

}
