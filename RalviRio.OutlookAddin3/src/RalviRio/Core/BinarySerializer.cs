using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace RalviRio.Core
{
    /// <summary>
    /// Stores objects as JSON: as text, in a stream, or in a binary record that starts with the
    /// record's name so a reader can tell it got the record it expects.
    /// </summary>
    internal static class BinarySerializer
    {
        public static T FromString<T>(string str)
        {
            return JsonConvert.DeserializeObject<T>(str);
        }

        /// <summary>
        /// Reads UTF-8 JSON from the stream's current position to its end.
        /// </summary>
        public static T ReadFromStream<T>(Stream stream)
        {
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8, true, 4096, true))
            {
                return FromString<T>(reader.ReadToEnd());
            }
        }

        public static void BinarySerialize<T>(BinaryWriter writer, string name, T obj)
        {
            writer.Write(name);
            writer.Write(JsonConvert.SerializeObject(obj));
        }

        public static T BinaryDeserialize<T>(BinaryReader reader, string name)
        {
            string recordName = reader.ReadString();
            if (recordName != name)
            {
                throw new InvalidDataException(string.Format("Expected a '{0}' record but found '{1}'.", name, recordName));
            }

            return FromString<T>(reader.ReadString());
        }
    }
}
