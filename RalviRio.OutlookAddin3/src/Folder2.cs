/*
 * Holds a tree of folders, each with a file list, built from a directory on disk, by hand through
 * CreateFolder, or from a binary stream. Serialize writes a signature, the name, the file count
 * and each file, then the folder count and each subfolder recursively; Deserialize must read in
 * exactly that order. Only CreateFolder sets ParentFolder, so FullName walks up only through
 * folders added that way.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Represents a folder that can be serialized/deserialized, can hold files
///  and can contain an arbitrary number of other folders
/// </summary>
internal sealed class Folder2
{
    private string name;

    /// <summary>
    /// The folder name
    /// </summary>
    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public Folder2 ParentFolder { get; set; }

    public List<FileItem> Files { get { return files; } }

    public List<Folder2> Folders { get { return folders; } }

    public FileItem FindFile(string name)
    {
        foreach (FileItem file in files)
        {
            // Names match case-insensitively under the invariant culture, and the first match
            // wins, so a later file with the same name is never returned.
            if (string.Compare(file.Name, name, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return file;
            }
        }
        return null;
    }

    public Folder2 FindFolder(string name)
    {
        foreach (Folder2 folder in folders)
        {
            if (string.Compare(folder.Name, name, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return folder;
            }
        }
        return null;
    }

    public List<FileItem> GetAllFiles()
    {
        var list = new List<FileItem>();
        GetAllFiles(list);
        return list;
    }

    /// <summary>
    /// Depth-first order: this folder's files come first, then each subfolder's files in list
    /// order, all appended to the caller's list.
    /// </summary>
    public void GetAllFiles(List<FileItem> list)
    {
        list.AddRange(this.files);
        foreach (Folder2 folder in this.folders)
        {
            folder.GetAllFiles(list);
        }
    }

    public int GetCompleteFileCount()
    {
        int count = 0;
        if (files != null)
        {
            count = files.Count;
        }
        if (folders != null)
        {
            foreach (Folder2 folder in folders)
            {
                count += folder.GetCompleteFileCount();
            }
        }
        return count;
    }

    public string FullName
    {
        get
        {
            var list = new List<string>();
            // Collects names from this folder up to the root, then reverses them so the root comes
            // first; for a folder "B" created under "A", FromPath receives "A", "B".
            for (Folder2 walker = this; walker != null; walker = walker.ParentFolder)
            {
                list.Add(walker.Name);
            }
            list.Reverse();
            return FolderPaths.FromPath(list.ToArray());
        }
    }

    #region Generators

    public static Folder2 FromDirectoryInfo(DirectoryInfo info)
    {
        var folder = new Folder2();
        folder.Name = info.Name;
        foreach (FileInfo file in info.GetFiles())
        {
            folder.Files.Add(FileItem.FromFileInfo(file));
        }
        foreach (DirectoryInfo subFolder in info.GetDirectories())
        {
            folder.Folders.Add(FromDirectoryInfo(subFolder));
        }
        return folder;
    }

    #endregion

    #region Serialization

    public void Serialize(Stream stream)
    {
        // The writer is not disposed here, so the caller's stream remains open afterwards.
        Serialize(new BinaryWriter(stream));
    }

    public void Serialize(BinaryWriter writer)
    {
        BinaryStreamHelper.WriteSignature(writer, "VFLD1");
        BinaryStreamHelper.WriteString(writer, this.name);

        // Each list is preceded by its Int32 count, so Deserialize knows how many items follow.
        writer.Write(files.Count);
        foreach (FileItem file in files)
        {
            file.Serialize(writer);
        }
        writer.Write(folders.Count);
        foreach (Folder2 folder in folders)
        {
            folder.Serialize(writer);
        }
    }

    public void Deserialize(Stream stream)
    {
        Deserialize(new BinaryReader(stream));
    }

    public void Deserialize(BinaryReader reader)
    {
        BinaryStreamHelper.RequireSignature(reader, "VFLD1");

        this.name = BinaryStreamHelper.ReadString(reader);

        // Both lists are cleared before reading, so the stream's content replaces this folder's
        // previous content instead of merging with it.
        files.Clear();
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            var file = new FileItem();
            file.Deserialize(reader);
            files.Add(file);
        }
        folders.Clear();
        count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            var folder = new Folder2();
            folder.Deserialize(reader);
            folders.Add(folder);
        }
    }

    #endregion

    /// <summary>
    /// No check for an existing folder of the same name is made, so CreateFolder can add
    /// duplicates.
    /// </summary>
    public Folder2 CreateFolder(string name)
    {
        var folder = new Folder2();
        folder.Name = name;
        folder.ParentFolder = this;
        folders.Add(folder);
        return folder;
    }

    #region (fields)

    /// <summary>
    /// Files and Folders return these lists themselves, so callers change the tree in place through
    /// them.
    /// </summary>
    private List<FileItem> files = new List<FileItem>();
    private List<Folder2> folders = new List<Folder2>();

    #endregion
}
