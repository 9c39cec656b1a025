using System;
using System.Reflection;
using Newtonsoft.Json;
using RalviRio.Common.Util;

/// <summary>
/// Writes an enum value as the text its member is tagged with (EnumString, StringValue or
/// VersionTag), or as the member's name when it has no tag, and reads either form back. Nullable
/// enums are written as null when they have no value.
/// </summary>
internal sealed class DateIntervalJsonConverter : JsonConverter {

	public override bool CanConvert(Type objectType) {
		return (Nullable.GetUnderlyingType(objectType) ?? objectType).IsEnum;
	}

	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
		if (value == null) {
			writer.WriteNull();
			return;
		}
		string name = Enum.GetName(value.GetType(), value);
		if (name == null) {
			// A combination or an undefined number has no member to take a tag from.
			writer.WriteValue(Convert.ToInt64(value));
			return;
		}
		writer.WriteValue(GetTag(value.GetType().GetField(name)) ?? name);
	}

	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
		Type enumType = Nullable.GetUnderlyingType(objectType) ?? objectType;
		if (reader.TokenType == JsonToken.Null) {
			if (enumType != objectType) {
				return null;
			}
			throw new JsonSerializationException("Cannot convert null to " + enumType.Name + ".");
		}
		if (reader.TokenType == JsonToken.Integer) {
			return Enum.ToObject(enumType, Convert.ToInt64(reader.Value));
		}
		if (reader.TokenType != JsonToken.String) {
			throw new JsonSerializationException("Unexpected token " + reader.TokenType + " for " + enumType.Name + ".");
		}
		string text = (string)reader.Value;
		foreach (FieldInfo field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static)) {
			if (string.Equals(GetTag(field), text, StringComparison.Ordinal)) {
				return field.GetValue(null);
			}
		}
		foreach (FieldInfo field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static)) {
			if (string.Equals(field.Name, text, StringComparison.OrdinalIgnoreCase)) {
				return field.GetValue(null);
			}
		}
		throw new JsonSerializationException("'" + text + "' is no value of " + enumType.Name + ".");
	}

	private static string GetTag(FieldInfo field) {
		var enumString = (EnumStringAttribute)Attribute.GetCustomAttribute(field, typeof(EnumStringAttribute));
		if (enumString != null) {
			return enumString.Value;
		}
		var stringValue = (StringValueAttribute)Attribute.GetCustomAttribute(field, typeof(StringValueAttribute));
		if (stringValue != null) {
			return stringValue.Value;
		}
		var versionTag = (VersionTagAttribute)Attribute.GetCustomAttribute(field, typeof(VersionTagAttribute));
		return versionTag == null ? null : versionTag.Tag;
	}

}
