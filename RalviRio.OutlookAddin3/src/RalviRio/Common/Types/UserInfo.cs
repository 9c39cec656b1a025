using System;
using System.Collections.Generic;
using System.IO;

namespace RalviRio.Common.Types
{
  /// <summary>
  /// A user of the archive with its rights and its mappings to external names, per mapping type.
  /// </summary>
  internal sealed class UserInfo
  {
    private const string SerializationSignature = "USRI1";

    public UserInfo()
    {
      Mappings = new Dictionary<string, string[]>();
    }

    public string UserName { get; set; }

    public bool IsAdmin { get; set; }

    public global::UserRights Rights { get; set; }

    public Dictionary<string, string[]> Mappings { get; private set; }

    public void Serialize(BinaryWriter writer)
    {
      BinaryStreamHelper.WriteSignature(writer, SerializationSignature);
      BinaryWriteHelper.MSWriteString(writer, UserName);
      writer.Write(IsAdmin);
      writer.Write((int)Rights);
      BinaryWriteHelper.MSWriteVInt32(writer, Mappings.Count);
      foreach (KeyValuePair<string, string[]> mapping in Mappings)
      {
        BinaryWriteHelper.MSWriteString(writer, mapping.Key);
        BinaryWriteHelper.MSWriteStringArray(writer, mapping.Value);
      }
    }

    public static UserInfo Deserialize(BinaryReader reader)
    {
      BinaryStreamHelper.RequireSignature(reader, SerializationSignature);
      var result = new UserInfo
      {
        UserName = BinaryReadHelper.MSReadString(reader),
        IsAdmin = reader.ReadBoolean(),
        Rights = (global::UserRights)reader.ReadInt32()
      };
      int count = BinaryReadHelper.MSReadVInt32(reader);
      for (int i = 0; i < count; i++)
      {
        string type = BinaryReadHelper.MSReadString(reader);
        result.Mappings[type] = BinaryReadHelper.MSReadStringArray(reader) ?? new string[0];
      }
      return result;
    }
  }
}
