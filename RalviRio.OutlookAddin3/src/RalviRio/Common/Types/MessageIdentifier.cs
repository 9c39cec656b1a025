using System;
using System.IO;

namespace RalviRio.Common.Types
{
  /// <summary>
  /// Names one archived message by its file group (gid) and its message id within that group (mid).
  /// </summary>
  public sealed class MessageIdentifier
  {
    public MessageIdentifier(int gid, long mid)
    {
      Gid = gid;
      Mid = mid;
    }

    public int Gid { get; private set; }

    public long Mid { get; private set; }

    public void Serialize(BinaryWriter writer)
    {
      writer.Write(Gid);
      writer.Write(Mid);
    }

    public static MessageIdentifier Deserialize(BinaryReader reader)
    {
      int gid = reader.ReadInt32();
      return new MessageIdentifier(gid, reader.ReadInt64());
    }
  }
}
