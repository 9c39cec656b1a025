/*
 * Holds one file group's settings, error state and optional statistics, and writes and reads them
 * in a fixed binary layout tagged with a signature. FileGroup.Serialize and Deserialize must visit
 * the fields in the same order, ending with the nested FileGroupProperties block. FileGroupList
 * wraps those records with its own signature and a count. GetDisplayText builds a multi-line
 * description from Properties according to the storage type string, and CompareTo orders groups by
 * numeric ID.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class FileGroup : IComparable<FileGroup>
{
    private int fileGroupId;
    private string name;
    private string identity;
    private FileGroupState requestedState;
    /// <summary>
    /// Error category stored as an Int32 next to the Error text; IsOpen does not look at it, only
    /// at Error.
    /// </summary>
    private KeyFileStatus errorKind;
    private string error;
    /// <summary>
    /// Null means not known. Serialize writes a presence flag and then the value only when one is
    /// set, so null round-trips as null.
    /// </summary>
    private bool? needsUpgrade;
    /// <summary>
    /// Optional message count and total size, serialized with the same presence-flag pattern as
    /// NeedsUpgrade.
    /// </summary>
    private long? statCount;
    private long? statSize;
    private FileGroupProperties properties;

    public int FileGroupID
    {
        get { return this.fileGroupId; }
        set { this.fileGroupId = value; }
    }

    public string Name
    {
        get { return this.name; }
        set { this.name = value; }
    }

    public string Identity
    {
        get { return this.identity; }
        set { this.identity = value; }
    }

    public FileGroupState RequestedState
    {
        get { return this.requestedState; }
        set { this.requestedState = value; }
    }

    public KeyFileStatus ErrorKind
    {
        get { return this.errorKind; }
        set { this.errorKind = value; }
    }

    public string Error
    {
        get { return this.error; }
        set { this.error = value; }
    }

    public bool? NeedsUpgrade
    {
        get { return this.needsUpgrade; }
        set { this.needsUpgrade = value; }
    }

    public long? StatCount
    {
        get { return this.statCount; }
        set { this.statCount = value; }
    }

    public long? StatSize
    {
        get { return this.statSize; }
        set { this.statSize = value; }
    }

    public FileGroupProperties Properties
    {
        get { return this.properties; }
        set { this.properties = value; }
    }

    /// <summary>
    /// Indicates whether the file group is opened.
    /// </summary>
    public bool IsOpen
    {
        // A group counts as open only when it is not disabled and no error text is set; a
        // non-null but empty Error still makes it closed.
        get { return this.RequestedState != FileGroupState.Disabled && this.Error == null; }
    }

    /// <summary>
    /// The write order here is the wire format: signature, ID, the two strings, the two enums as
    /// Int32, the error text, then each nullable as a bool flag followed by its value only when
    /// set, and Properties last. Properties therefore must be set before calling.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
        BinaryStreamHelper.WriteSignature(writer, "FGRP8");
        writer.Write(this.FileGroupID);
        BinaryStreamHelper.WriteString(writer, this.Name);
        BinaryStreamHelper.WriteString(writer, this.Identity);
        writer.Write((Int32)this.RequestedState);
        writer.Write((Int32)this.ErrorKind);
        BinaryWriteHelper.MSWriteString(writer, this.Error);
        writer.Write(this.NeedsUpgrade.HasValue);
        if (this.NeedsUpgrade.HasValue) { writer.Write(this.NeedsUpgrade.Value); }
        writer.Write(this.StatCount.HasValue);
        if (this.StatCount.HasValue) { writer.Write(this.StatCount.Value); }
        writer.Write(this.StatSize.HasValue);
        if (this.StatSize.HasValue) { writer.Write(this.StatSize.Value); }
        this.Properties.Serialize(writer);
    }

    /// <summary>
    /// Mirrors Serialize field for field, checking the signature before reading any data; a
    /// nullable is read only when its preceding flag is true.
    /// </summary>
    public static FileGroup Deserialize(BinaryReader reader)
    {
        var fileGroup = new FileGroup();
        BinaryStreamHelper.RequireSignature(reader, "FGRP8");
        fileGroup.FileGroupID = reader.ReadInt32();
        fileGroup.Name = BinaryStreamHelper.ReadString(reader);
        fileGroup.Identity = BinaryStreamHelper.ReadString(reader);
        // The casts are unchecked, so an unknown number from the stream is kept as an undefined
        // enum value.
        fileGroup.RequestedState = (FileGroupState)reader.ReadInt32();
        fileGroup.ErrorKind = (KeyFileStatus)reader.ReadInt32();
        fileGroup.Error = BinaryReadHelper.MSReadString(reader);
        if (reader.ReadBoolean())
        {
            fileGroup.NeedsUpgrade = reader.ReadBoolean();
        }
        else
        {
            fileGroup.NeedsUpgrade = null;
        }
        if (reader.ReadBoolean())
        {
            fileGroup.StatCount = reader.ReadInt64();
        }
        else
        {
            fileGroup.StatCount = null;
        }
        if (reader.ReadBoolean())
        {
            fileGroup.StatSize = reader.ReadInt64();
        }
        else
        {
            fileGroup.StatSize = null;
        }
        fileGroup.Properties = FileGroupProperties.Deserialize(reader);
        return fileGroup;
    }

    /// <summary>
    /// Orders by FileGroupID only, so two groups with the same ID compare equal whatever their
    /// names.
    /// </summary>
    public int CompareTo(FileGroup other)
    {
        return FileGroupID.CompareTo(other.FileGroupID);
    }

    public override string ToString()
    {
        // For example, ID 7 named Main gives "7 - Main".
        return String.Format("{0} - {1}", this.FileGroupID, this.Name);
    }

    /// <summary>
    /// Picks the text by Properties.Type; an unrecognized type yields an empty string.
    /// </summary>
    public string GetDisplayText()
    {
        switch (this.Properties.Type)
        {
            case "FileSystemFlat":
                return RalviRio.Common.SR.FileGroupDisplayTextDatabasePath(this.Properties.DatabasePath);
            // Shows database, content and index paths on three lines when UseSeparatePaths is set;
            // otherwise it shows only the database path, as for flat storage.
            case "FileSystemInternal":
                if (this.Properties != null)
                {
                    bool flag = this.Properties.UseSeparatePaths;
                    if (flag)
                    {
                        return RalviRio.Common.SR.FileGroupDisplayTextDatabasePath(this.Properties.DatabasePath) +
                            Environment.NewLine +
                            RalviRio.Common.SR.FileGroupDisplayTextContentPath(this.Properties.ContentPath) +
                            Environment.NewLine +
                            RalviRio.Common.SR.FileGroupDisplayTextIndexPath(this.Properties.IndexPath);
                    }
                }

                return RalviRio.Common.SR.FileGroupDisplayTextDatabasePath(this.Properties.DatabasePath);
            case "PostgreSQL":
            case "SQLServer":
                // Slots 4 and 5 are filled below so that an empty content or index path adds no
                // line. Every line here, including the database name, ends with a newline. With
                // ContentPath empty and IndexPath set, the result is three lines: server, database
                // and index.
                string[] strArray = new string[] { RalviRio.Common.SR.FileGroupDisplayTextServername(this.Properties.ServerName), Environment.NewLine, RalviRio.Common.SR.FileGroupDisplayTextDatabaseName(this.Properties.DatabaseName), Environment.NewLine, null, null };
                strArray[4] = string.IsNullOrEmpty(this.Properties.ContentPath) ? "" : (RalviRio.Common.SR.FileGroupDisplayTextContentPath(this.Properties.ContentPath) + Environment.NewLine);
                strArray[5] = string.IsNullOrEmpty(this.Properties.IndexPath) ? "" : (RalviRio.Common.SR.FileGroupDisplayTextIndexPath(this.Properties.IndexPath) + Environment.NewLine);
                return string.Concat(strArray);
        }
        return string.Empty;
    }
}

/// <summary>
/// Ordered collection of groups; its own signature and count wrap the FileGroup records.
/// </summary>
internal sealed class FileGroupList : List<FileGroup>
{
    /// <summary>
    /// Writes the element count first so Deserialize knows how many FileGroup records follow.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
        BinaryStreamHelper.WriteSignature(writer, "FLST1");
        int count = this.Count;
        writer.Write(count);
        for (int i = 0; i < count; i++)
        {
            this[i].Serialize(writer);
        }
    }

    public static FileGroupList Deserialize(BinaryReader reader)
    {
        var list = new FileGroupList();
        BinaryStreamHelper.RequireSignature(reader, "FLST1");
        int length = reader.ReadInt32();
        for (int i = 0; i < length; i++) { list.Add(FileGroup.Deserialize(reader)); }
        return list;
    }

    /// <summary>
    /// Linear scan that returns the first group with the ID, or null when none matches; later
    /// duplicates are never returned.
    /// </summary>
    public FileGroup FindByID(int gid)
    {
        foreach (FileGroup fileGroup in this)
        {
            if (fileGroup.FileGroupID == gid) { return fileGroup; }
        }
        return null;
    }
}
