/*
 * Models a tree of named folders with optional keys and flags, together with the slash-separated
 * path strings used to name them. Folder nodes own their child list and keep a parent link.
 * Serialize writes the tree depth-first, and Deserialize rebuilds it and restores the parent
 * links, which are not stored. FolderPaths converts between path strings and component arrays; a
 * backslash escapes the next character so names may contain the separator. It also decides folder
 * inclusion from include and exclude lists that mix path prefixes and delimited regular
 * expressions, and Folder.Path and Open rely on it for the string form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

internal sealed class Folder
{
    private string name;
    private string overrideDisplayText;
    private bool isAutoExcluded;
    /// <summary>
    /// Declared as object, but Serialize casts it to String, so only null or string keys can be
    /// written.
    /// </summary>
    private object key;
    private SpecialFolderKind _purpose;
    private bool _isInboxFolder;
    /// <summary>
    /// Not written by Serialize. Deserialize, Open, CreateFolder, Clone and CreateTree set it so
    /// that each child points back to its owner.
    /// </summary>
    private Folder parent;

    /// <summary>
    /// Pre-order: the node's own fields, then the child count and each child recursively, so the
    /// reader can rebuild the tree without per-node lengths.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
        BinaryStreamHelper.WriteSignature(writer, "GENF2");
        BinaryWriteHelper.MSWriteString(writer, name);
        BinaryWriteHelper.MSWriteString(writer, overrideDisplayText);
        writer.Write(isAutoExcluded);
        BinaryWriteHelper.MSWriteString(writer, (String)key);
        writer.Write((Int32)_purpose);
        writer.Write(_isInboxFolder);
        int count = folders.Count;
        writer.Write(count);
        for (int i = 0; i < count; i++)
        {
            folders[i].Serialize(writer);
        }
    }

    /// <summary>
    /// Reads a node and its subtree in the same pre-order and sets each child's parent here; the
    /// returned top node keeps a null parent.
    /// </summary>
    public static Folder Deserialize(BinaryReader reader)
    {
        BinaryStreamHelper.RequireSignature(reader, "GENF2");
        Folder folder = new Folder();
        folder.name = BinaryReadHelper.MSReadString(reader);
        folder.overrideDisplayText = BinaryReadHelper.MSReadString(reader);
        folder.isAutoExcluded = reader.ReadBoolean();
        folder.Key = BinaryReadHelper.MSReadString(reader);
        folder._purpose = (SpecialFolderKind)reader.ReadInt32();
        folder._isInboxFolder = reader.ReadBoolean();
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            Folder subfolder = Deserialize(reader);
            subfolder.parent = folder;
            folder.folders.Add(subfolder);
        }
        return folder;
    }

    /// <summary>
    /// List of subfolders.
    /// </summary>
    private List<Folder> folders = new List<Folder>();

    /// <summary>
    /// All constructors end here. The new node is not added to the parent's folder list, so a
    /// caller passing a parent must add it there, as Open and CreateFolder do.
    /// </summary>
    public Folder(string name, object key, Folder parent)
    {
        this.name = name;
        this.key = key;
        this.parent = parent;
        this.isAutoExcluded = false;
    }

    public Folder()
        : this(null, null, null)
    {
    }

    public Folder(string name)
        : this(name, null, null)
    {
    }

    public Folder(string name, object key)
        : this(name, key, null)
    {
    }

    public string Name
    {
        get { return this.name; }
        set { this.name = value; }
    }

    public string OverrideDisplayText
    {
        get { return this.overrideDisplayText; }
        set { this.overrideDisplayText = value; }
    }

    /// <summary>
    /// Falls back to Name only when no override is set; an empty override string still takes
    /// precedence.
    /// </summary>
    public string DisplayText
    {
        get
        {
            if (overrideDisplayText != null)
            {
                return overrideDisplayText;
            }
            else
            {
                return name;
            }
        }
    }

    public bool IsAutoExcluded
    {
        get { return this.isAutoExcluded; }
        set { this.isAutoExcluded = value; }
    }

    /// <summary>
    /// An arbitrary identifier (object).
    /// </summary>
    public object Key
    {
        get { return this.key; }
        set { this.key = value; }
    }

    /// <summary>
    /// An optional 'purpose' attribute.
    /// </summary>
    public SpecialFolderKind Purpose
    {
        get { return this._purpose; }
        set { this._purpose = value; }
    }

    public bool IsInboxFolder
    {
        get { return this._isInboxFolder; }
        set { this._isInboxFolder = value; }
    }

    public Folder Parent
    {
        get { return this.parent; }
        set { this.parent = value; }
    }

    /// <summary>
    /// Collects names from this node up to the top, reverses them and joins them with
    /// FolderPaths.FromPath, which skips null or blank names, so a root with a null name adds
    /// nothing. For example, an unnamed root, then Archive, then a child named In/box gives
    /// Archive/In\/box.
    /// </summary>
    public string Path
    {
        get
        {
            List<string> list = new List<string>();
            Folder fpi = this;
            do
            {
                list.Add(fpi.name);
                fpi = fpi.parent;
            }
            while (fpi != null);
            list.Reverse();
            return FolderPaths.FromPath(list.ToArray());
        }
    }

    /// <summary>
    /// Splits the path with FolderPaths.ToPath and walks down one ordinal name match per level.
    /// With create false it returns null at the first missing level; with create true it adds each
    /// missing node and returns the last one. A path with no components, such as "/", returns this
    /// folder.
    /// </summary>
    public Folder Open(string path, bool create)
    {
        string[] stra = FolderPaths.ToPath(path);
        Folder fpi = this;
        foreach (string name in stra)
        {
            Folder type = fpi.FindFolder(name);
            if (type == null)
            {
                if (!create) { return null; }
                type = new Folder(name, null, fpi);
                fpi.folders.Add(type);
            }
            fpi = type;
        }
        return fpi;
    }

    /// <summary>
    /// Case-sensitive ordinal match on Name that returns the first child with that name or null,
    /// whereas Sort compares names case-insensitively.
    /// </summary>
    public Folder FindFolder(string name)
    {
        foreach (Folder folder in folders)
        {
            if (string.Compare(folder.name, name, StringComparison.Ordinal) == 0)
            {
                return folder;
            }
        }
        return null;
    }

    public List<Folder> Folders
    {
        get { return folders; }
    }

    /// <summary>
    /// Sorts this node's children in place and, when recurse is set, every descendant list in turn;
    /// List.Sort is not stable, so equal names may change order.
    /// </summary>
    public void Sort(Comparison<Folder> comparison, bool recurse)
    {
        folders.Sort(comparison);
        if (recurse)
        {
            foreach(Folder f in folders)
            {
                f.Sort(comparison, recurse);
            }
        }
    }

    public void Sort(bool recurse)
    {
        Sort(new Comparison<Folder>(Compare), recurse);
    }

    /// <summary>
    /// Null names sort as empty strings; the comparison uses the invariant culture and ignores
    /// case.
    /// </summary>
    private int Compare(Folder x, Folder y)
    {
        string xn = x.Name;
        if (xn == null) { xn = string.Empty; }
        string yn = y.Name;
        if (yn == null) { yn = string.Empty; }
        return string.Compare(xn, yn, StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Pushes the flag down the tree: each child of an auto-excluded node is marked before its own
    /// children are visited, so the flag reaches every descendant. The flag is only ever set here,
    /// so a child already marked stays marked under an unmarked parent.
    /// </summary>
    public void RecursiveHandDownIsAutoExcluded()
    {
        foreach (Folder f in folders)
        {
            if (isAutoExcluded) { f.isAutoExcluded = true; }
            f.RecursiveHandDownIsAutoExcluded();
        }
    }

    public void RecursiveRemoveFoldersWithoutKey()
    {
        InternalRemoveFoldersWithoutKey();
    }

    /// <summary>
    /// Post-order prune: each child first prunes its own subtree and is removed if it is then left
    /// with no Key and no children. The return value says whether this node would itself be
    /// removable; the public wrapper ignores it, so the top node always stays. Example: A with a
    /// key, over B without one, over C without one, leaves only A.
    /// </summary>
    private bool InternalRemoveFoldersWithoutKey()
    {
        folders.RemoveAll(delegate (Folder m) { return m.InternalRemoveFoldersWithoutKey(); });
        return Key == null && folders.Count == 0;
    }

    public override string ToString()
    {
        return name + " (" + folders.Count.ToString() + ")";
    }

    public delegate bool FolderRelation(Folder gfparent, Folder gfchild);

    /// <summary>
    /// Tests every ordered pair of distinct folders with isParentFolderOf and links each child
    /// under its parent. Every folder still without a parent then goes under a new unnamed root,
    /// which is returned. A folder whose Parent was already set before the call is not placed under
    /// the root. If the relation names two parents for one child, the child is added to both lists
    /// and Parent holds the later parent in list order.
    /// </summary>
    public static Folder CreateTree(List<Folder> allFoldersFlat, FolderRelation isParentFolderOf)
    {
        foreach (Folder parent in allFoldersFlat)
        {
            foreach (Folder child in allFoldersFlat)
            {
                if (object.ReferenceEquals(parent, child)) { continue; }
                if (isParentFolderOf(parent, child))
                {
                    parent.Folders.Add(child);
                    child.Parent = parent;
                }
            }
        }
        Folder fpi = new Folder();
        foreach (Folder impl in allFoldersFlat)
        {
            if (impl.Parent == null)
            {
                fpi.Folders.Add(impl);
                impl.Parent = fpi;
            }
        }
        return fpi;
    }

    /// <summary>
    /// Returns a list of this folder and all subfolders.
    /// </summary>
    /// <returns>A list of all folders.</returns>
    public List<Folder> GetAllFolders()
    {
        List<Folder> list = new List<Folder>();
        InternalGetAllFolders(list);
        return list;
    }

    /// <summary>
    /// Pre-order: each folder is added before its descendants, so the list starts with the folder
    /// GetAllFolders was called on.
    /// </summary>
    private void InternalGetAllFolders(List<Folder> list)
    {
        list.Add(this);
        foreach (Folder folder in folders)
        {
            folder.InternalGetAllFolders(list);
        }
    }

    /// <summary>
    /// Deep-copies the subtree with fresh child lists and parent links. Key is copied as a
    /// reference, not cloned, and the copy's own Parent is left null.
    /// </summary>
    public Folder Clone()
    {
        Folder result = new Folder();
        result.name = name;
        result.overrideDisplayText = overrideDisplayText;
        result.isAutoExcluded = isAutoExcluded;
        result.key = key;
        result._purpose = _purpose;
        result._isInboxFolder = _isInboxFolder;
        foreach (Folder sub in folders)
        {
            Folder newSub = sub.Clone();
            result.folders.Add(newSub);
            newSub.Parent = result;
        }
        return result;
    }

    /// <summary>
    /// Returns an existing child with the exact ordinal name instead of adding a duplicate. The
    /// name is used as given, without splitting on separators or unescaping.
    /// </summary>
    public Folder CreateFolder(string name)
    {
        if (string.IsNullOrEmpty(name)) { throw new ArgumentException("name"); }

        Folder existingFolder = FindFolder(name);
        if (existingFolder != null) { return existingFolder; }

        Folder newFolder = new Folder(name, null, this);
        folders.Add(newFolder);
        return newFolder;
    }

    /// <summary>
    /// Creates or reuses one level per array element, starting here, and returns the deepest
    /// folder. An empty array returns this folder, and a null or empty element throws through
    /// CreateFolder.
    /// </summary>
    public Folder CreateFolders(string[] fp)
    {
        if (fp == null) { throw new ArgumentNullException("fp"); }
        Folder n = this;
        foreach (var fpi in fp) { n = n.CreateFolder(fpi); }
        return n;
    }
}

internal static class FolderPaths
{
    /// <summary>
    /// Every FolderPaths method reads this field at call time, so changing it changes how all paths
    /// are split and escaped.
    /// </summary>
    public static char FolderSeparatorChar = '/';

    /// <summary>
    /// Splits a folder name into an array of pathes, respecting escapes.
    /// </summary>
    /// <param name="folder">The folder to split.</param>
    /// <returns>An array of pathes; associated function: <see cref="FromPath"/>.</returns>
    public static string[] ToPath(string folder)
    {
        // A backslash takes the next character literally, and a trailing lone backslash is
        // dropped; components are trimmed and blank ones skipped. Example: " a /b\/c//" gives
        // ["a", "b/c"]. Null returns null, and "/" returns an empty array.
        if (folder == null) { return null; }
        List<string> result = new List<string>();
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < folder.Length; i++)
        {
            char c = folder[i];
            if (c == '\\')
            {
                if (i + 1 < folder.Length)
                {
                    sb.Append(folder[i + 1]);
                    i++;
                }
            }
            else if (c == FolderSeparatorChar)
            {
                if (sb.ToString().Trim() != string.Empty) { result.Add(sb.ToString().Trim()); }
                sb.Length = 0;
            }
            else
            {
                sb.Append(c);
            }
        }
        if (sb.ToString().Trim() != string.Empty) { result.Add(sb.ToString().Trim()); }
        return result.ToArray();
    }

    /// <summary>
    /// An unchecked and untrimmed variant of <see cref="ToPath"/> that requires a target array.
    /// </summary>
    /// <param name="folder">The folder to split; assumed to contain a separator character.</param>
    /// <param name="target">The target array to add the path components to.</param>
    /// <returns>The number of path components, a bit like <see cref="ToPath"/>.</returns>
    public static int ToPathFastUncheckedUntrimmed(string folder, string[] target)
    {
        // Unlike ToPath, this keeps empty components and trims nothing, and it stops splitting
        // once target is full, ignoring the rest of the string. The final component is written
        // after the loop, so target needs at least one slot. Example: "a//b" with four slots fills
        // "a", "", "b" and returns 3; with two slots it fills "a", "" and returns 2.
        int position = 0;
        int contains = folder.Length;
        int allocated = target.Length;
        StringBuilder sb = new StringBuilder();
        unsafe
        {
            fixed (char* clock = folder)
            {
                for (int i = 0; i < contains; i++)
                {
                    char c = clock[i];
                    if (c == '\\')
                    {
                        if (i + 1 < contains)
                        {
                            sb.Append(clock[i + 1]);
                            i++;
                        }
                    }
                    else if (c == FolderSeparatorChar)
                    {
                        target[position++] = sb.ToString();
                        if (position == allocated) { return position; }
                        sb.Length = 0;
                    }
                    else
                    {
                        sb.Append(c);
                    }
                }
            }
        }
        target[position++] = sb.ToString();
        return position;
    }


    /// <summary>
    /// Calculates a new string from an enumerable of pathes.
    /// </summary>
    public static string FromPath(IEnumerable<string> folderPath)
    {
        // Joins the non-null, trimmed, non-blank items with the separator, escaping separators and
        // backslashes inside names so ToPath splits them back the same way. When nothing is left
        // the result is "/", not an empty string; for example, ["Archive", " ", "a/b"] gives
        // Archive/a\/b.
        if (folderPath == null) { return null; }
        StringBuilder sbResult = new StringBuilder();
        foreach (string folderPathItem in folderPath)
        {
            if (folderPathItem == null) { continue; }
            string folderName = folderPathItem.Trim();
            if (folderName == string.Empty) { continue; }
            if (sbResult.Length > 0) { sbResult.Append(FolderSeparatorChar); }
            for (int i = 0; i < folderName.Length; i++)
            {
                char c = folderName[i];
                if (c == FolderSeparatorChar || c == '\\')
                {
                    sbResult.Append("\\" + c);
                }
                else
                {
                    sbResult.Append(c);
                }
            }
        }
        if (sbResult.Length == 0) { return "/"; }
        return sbResult.ToString();
    }

    /// <summary>
    /// Escapes a name.
    /// </summary>
    /// <param name="name">The string to escape.</param>
    /// <returns>The escaped string.</returns>
    public static string EncodePart(string name)
    {
        // Escapes the separator and backslash with a preceding backslash but, unlike FromPath,
        // does not trim. The buffer starts at twice the length, which is the most that escaping
        // can produce.
        if (name == null) { return null; }
        StringBuilder sbResult = new StringBuilder(name.Length * 2);
        for (int i = 0; i < name.Length; i++)
        {
            char ch = name[i];
            if (ch == FolderSeparatorChar || ch == '\\')
            {
                sbResult.Append("\\" + ch);
            }
            else
            {
                sbResult.Append(ch);
            }
        }
        return sbResult.ToString();
    }

    /// <summary>
    /// Unescapes a string.
    /// </summary>
    /// <param name="name">The string to unescape.</param>
    /// <returns>The unescaped string.</returns>
    public static string DecodePart(string name)
    {
        // Reverses EncodePart; a trailing lone backslash is dropped.
        if (name == null) { return null; }
        StringBuilder sb = new StringBuilder(name.Length);
        for (int i = 0; i < name.Length; i++)
        {
            Char ch = name[i];
            if (ch == '\\')
            {
                if (i + 1 < name.Length)
                {
                    sb.Append(name[i + 1]);
                    i++;
                }
            }
            else
            {
                sb.Append(ch);
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Returns null when the entry does not start with a bar, so the caller treats it as a path.
    /// Otherwise the entry must read |options|pattern, with options empty or "i" for
    /// case-insensitive, or an exception is thrown. For example, "|i|/sent" matches any folder
    /// string containing /sent in any case. The pattern is matched against the whole unsplit folder
    /// string, escapes included.
    /// </summary>
    private static bool? IsFolderIncluded_MatchRegex(string folder, string str)
    {
        str = str.Trim();
        if (str.Length == 0 || str[0] != '|') { return null; }
        str = str.Substring(1);
        int pos = str.IndexOf('|');
        if (pos == -1) { throw new Exception("Unsupported regular expression format."); }
        string opts = str.Substring(0, pos);
        str = str.Substring(pos + 1);
        RegexOptions ro;
        switch (opts)
        {
            case "":
                ro = RegexOptions.CultureInvariant;
                break;
            case "i":
                ro = RegexOptions.CultureInvariant | RegexOptions.IgnoreCase;
                break;
            default:
                throw new Exception("Unsupported regular expression options.");
        }
        return Regex.IsMatch(folder, str, ro);
    }

    /// <summary>
    /// Checks whether the given folder is included or excluded.
    /// </summary>
    /// <param name="folder">The folder to check.</param>
    /// <param name="includeFolders">A collection of folders that are to be included. If the collection is empty, all folders are included.</param>
    /// <param name="excludeFolders">A collection of folders that are to be excluded.</param>
    /// <returns>True if the folder is included, otherwise, false.</returns>
    public static bool IsFolderIncluded_IgnoreCase(string folder, ICollection<string> includeFolders, ICollection<string> excludeFolders)
    {
        if (folder == null) { throw new ArgumentNullException("folder"); }

        // The folder is split once, and each path entry is split the same way, so components are
        // compared after trimming and unescaping.
        var p = ToPath(folder);

        // A non-empty include list must match at least once. Each entry is either a regex or a
        // path prefix compared case-insensitively. An include of "/" has no components and so
        // matches every folder.
        if (includeFolders.Count > 0)
        {
            bool match = false;
            foreach (string includeStr in includeFolders)
            {
                bool? bIsMatch = IsFolderIncluded_MatchRegex(folder, includeStr);
                if (bIsMatch.HasValue)
                {
                    if (!bIsMatch.Value) { continue; }
                    match = true;
                    break;
                }
                string[] includePath = ToPath(includeStr);
                bool includeSubs = true;
                // A final "." component limits the entry to that exact folder: "Archive/Inbox/."
                // accepts Archive/Inbox but not Archive/Inbox/Sub, while "Archive/Inbox" accepts
                // both.
                if (includePath.Length > 0 && includePath[includePath.Length - 1] == ".")
                {
                    string[] newIncludePath = new string[includePath.Length - 1];
                    Array.Copy(includePath, newIncludePath, includePath.Length - 1);
                    includePath = newIncludePath;
                    includeSubs = false;
                }
                if (StringArrayStartsWith(p, includePath, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (includeSubs == true) { match = true; break; }
                    if (p.Length == includePath.Length) { match = true; break; }
                }
            }
            if (match == false) { return false; }
        }

        // Excludes are checked even after an include matched, so a matching exclude wins. The same
        // regex and "." rules apply.
        foreach (string excludeStr in excludeFolders)
        {
            bool? bIsMatch = IsFolderIncluded_MatchRegex(folder, excludeStr);
            if (bIsMatch.HasValue)
            {
                if (!bIsMatch.Value) { continue; }
                return false;
            }
            string[] excludePath = ToPath(excludeStr);
            bool excludeSubs = true;
            if (excludePath.Length > 0 && excludePath[excludePath.Length - 1] == ".")
            {
                string[] newexcludePath = new string[excludePath.Length - 1];
                Array.Copy(excludePath, newexcludePath, excludePath.Length - 1);
                excludePath = newexcludePath;
                excludeSubs = false;
            }
            if (StringArrayStartsWith(p, excludePath, StringComparison.InvariantCultureIgnoreCase))
            {
                if (excludeSubs == true) { return false; }
                if (p.Length == excludePath.Length) { return false; }
            }
        }

        return true;
    }

    /// <summary>
    /// Checks whether the first folder is a subitem of the second folder.
    /// </summary>
    /// <param name="folder">The folder to check.</param>
    /// <param name="startsWith">The folder that the first folder should start with.</param>
    /// <returns>True if the first folder starts with the second folder; otherwise, false.</returns>
    public static bool StartsWith(string folder, string startsWith)
    {
        // Ordinal, whole-component prefix test on the raw strings: the character right after the
        // prefix must be the separator. So "Arch/a" starts with "Arch" but "Archive" does not.
        // Escapes are not interpreted.
        int sourceLen = folder.Length;
        int startsWithLen = startsWith.Length;
        if (sourceLen < startsWithLen) { return false; }
        if (sourceLen == startsWithLen) { return (folder == startsWith); }

        if (folder[startsWithLen] != FolderSeparatorChar) { return false; }

        return folder.StartsWith(startsWith, StringComparison.Ordinal);
    }

    /// <summary>
    /// Checks whether the first folder path is a subitem of the second folder path.
    /// </summary>
    /// <param name="array">The folder path to check.</param>
    /// <param name="startsWith">The parent folder that the first path should start with.</param>
    /// <returns>True if the first path starts with the second one; otherwise, false.</returns>
    public static bool PathStartsWith(string[] array, string[] startsWith)
    {
        // Ordinal and component-wise; an empty startsWith array matches any path.
        return StringArrayStartsWith(array, startsWith, StringComparison.Ordinal);
    }

    /// <summary>
    /// Checks whether two folders are the same.
    /// </summary>
    /// <param name="array1">The first folder.</param>
    /// <param name="array2">The second folder.</param>
    /// <returns>True if both folders are the same; otherwise, false.</returns>
    public static bool PathesAreEqual(string[] array1, string[] array2)
    {
        // Equal length plus an element-wise ordinal prefix match means every component is equal.
        if (array1.Length != array2.Length) { return false; }
        return StringArrayStartsWith(array1, array2, StringComparison.Ordinal);
    }

    /// <summary>
    /// Checks whether two folders are in the same archive.
    /// </summary>
    /// <param name="folder1">The first folder to check.</param>
    /// <param name="folder2">The second folder to check.</param>
    /// <returns>True if both folders reside in the same archive, otherwise, false.</returns>
    public static bool FoldersInSameArchive(string folder1, string folder2)
    {
        // Compares only the first path component of each folder, ordinally, as the archive
        // identifier.
        if (string.IsNullOrEmpty(folder1)) { throw new ArgumentNullException("folder1"); }
        if (string.IsNullOrEmpty(folder2)) { throw new ArgumentNullException("folder2"); }
        string archiveId1 = ToPath(folder1)[0];
        string archiveId2 = ToPath(folder2)[0];
        return (archiveId1.Equals(archiveId2, StringComparison.Ordinal));
    }

    private static bool StringArrayStartsWith(string[] array, string[] startsWith, StringComparison comparison)
    {
        // An empty prefix always matches; each component is compared with the given
        // StringComparison.
        if (array.Length < startsWith.Length) { return false; }
        for (int i = 0; i < startsWith.Length; i++)
        {
            if (string.Compare(array[i], startsWith[i], comparison) != 0) { return false; }
        }
        return true;
    }
}
