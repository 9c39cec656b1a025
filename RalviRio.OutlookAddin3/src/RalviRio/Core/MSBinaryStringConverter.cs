/*
 * Lets Json.NET carry MSBinaryString values, both plain and nullable, as JSON strings. WriteJson
 * emits the value's ToString text and ReadJson rebuilds it through the MSBinaryString string
 * constructor, so those two must stay inverse of each other for a round trip to hold.
 */
using System;
using Newtonsoft.Json;

namespace RalviRio.Core
{
    /// <summary>
    /// Writes an MSBinaryString as its Base64 text and reads it back; a null MSBinaryString? is written as null.
    /// </summary>
    internal sealed class MSBinaryStringConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(MSBinaryString) || objectType == typeof(MSBinaryString?);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
                writer.WriteNull();
            else
                writer.WriteValue(((MSBinaryString)value).ToString());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                // A JSON null is accepted only for the nullable form; a plain MSBinaryString
                // cannot hold null, so it fails instead.
                if (objectType == typeof(MSBinaryString?))
                    return null;
                throw new JsonSerializationException("Cannot convert null to MSBinaryString.");
            }
            // Numbers, objects and other tokens are rejected rather than coerced.
            if (reader.TokenType != JsonToken.String)
                throw new JsonSerializationException("Unexpected token " + reader.TokenType + " for MSBinaryString.");
            return new MSBinaryString((string)reader.Value);
        }
    }
}
