/*
 * Maps folder names to access-right flags and stores the map in two formats. The binary layout is
 * a "UFAL2" tag, an entry count, then a name and a 16-bit value for each entry. The text layout is
 * one "<number> <name>" line per entry. Each Deserialize reads the layout its matching Serialize
 * writes. ContainsFolderAccess tests whether any entry holds every requested flag, and Clone
 * returns a separate dictionary with the same entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using RalviRio.Common;

internal sealed class FolderAccessMap : Dictionary<string, FolderAccessRights>
{
    private FolderAccessMap(IDictionary<string, FolderAccessRights> dict)
        : base(dict)
    {
    }

    public FolderAccessMap()
    {
    }

    public void Serialize(BinaryWriter writer)
    {
        BinaryStreamHelper.WriteSignature(writer, "UFAL2");

        var keys = new List<string>();
        keys.AddRange(Keys);

        writer.Write(keys.Count);

        for (var i = 0; i < keys.Count; i++)
        {
            BinaryStreamHelper.WriteString(writer, keys[i]);
            writer.Write((short)this[keys[i]]);
        }
    }

    public static FolderAccessMap Deserialize(BinaryReader reader)
    {
        var retval = new FolderAccessMap();

        BinaryStreamHelper.RequireSignature(reader, "UFAL2");

        var length = reader.ReadInt32();
        for (var i = 0; i < length; i++)
        {
            var folderName = BinaryStreamHelper.ReadString(reader);
            var value = reader.ReadInt16();
            retval[folderName] = (FolderAccessRights)value;
        }

        return retval;
    }

    public string Serialize()
    {
        var sb = new StringBuilder();
        foreach (var kv in this)
        {
            sb.AppendLine(((int)kv.Value).ToString() + " " + kv.Key);
        }

        return sb.ToString();
    }

    public static FolderAccessMap Deserialize(string str)
    {
        var retval = new FolderAccessMap();

        if (str is not null)
        {
            var textReader = new StringReader(str);
            string line;
            while ((line = textReader.ReadLine()) is not null)
            {
                line = line.Trim();
                if (line.Length > 0)
                {
                    // Only the first space splits the line, so names may contain spaces: "5 My
                    // Folder" yields value 5 and key "My Folder". A line with no space, or with a
                    // non-numeric prefix, throws.
                    var indexOfSpace = line.IndexOf(' ');
                    var value = int.Parse(line.Substring(0, indexOfSpace));
                    var key = line.Substring(indexOfSpace + 1);
                    // A repeated name overwrites the earlier value.
                    retval[key] = (FolderAccessRights)value;
                }
            }
        }

        return retval;
    }

    public bool ContainsFolderAccess(FolderAccessRights access)
    {
        foreach (var value in this.Values)
        {
            // Matches only when the entry has every bit of access. For example, value 3 with
            // access 1 gives 3 & 1 = 1, which matches. An empty map always returns false.
            if ((value & access) == access)
            {
                return true;
            }
        }

        return false;
    }

    public FolderAccessMap Clone()
    {
        return new FolderAccessMap(this);
    }
}
