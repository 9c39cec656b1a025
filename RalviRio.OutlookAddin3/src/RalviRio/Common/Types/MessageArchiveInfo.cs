using System;

namespace RalviRio.Common.Types
{
  /// <summary>
  /// What the archive keeps about one archived message besides its MIME data. Times are UTC.
  /// </summary>
  public sealed class MessageArchiveInfo
  {
    public int Gid { get; set; }

    public long Mid { get; set; }

    public string Folder { get; set; }

    public DateTime DateUtc { get; set; }

    public DateTime ArcDateUtc { get; set; }

    public string MessageID { get; set; }

    public string HeaderHash { get; set; }

    public int Flags { get; set; }

    public long Size { get; set; }
  }
}
