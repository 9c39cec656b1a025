using System;
using System.IO;
using System.Collections.Generic;

namespace RalviRio.Common.Types
{
	/// <summary>
	/// Represents a foler in the RalviRio Archive in memory. Also provides functions for hierarchy traversal and configuration helpers.
	/// </summary>
	public sealed class GenericFolder
	{
		private string m_Name;
		private string m_OverrideDisplayText;
		private bool m_IsAutoExcluded;
		private object m_Key;
		private RalviRioFolderPurpose m_Purpose;
		private bool m_IsInboxFolder;
		private GenericFolder m_Parent;
		private List<GenericFolder> m_Folders = new List<GenericFolder>();
		
		/// <summary>
		/// Initializes a new instance of the GenericFolder class.
		/// </summary>
		/// <param name="name">The folder's Windows API name.</param>
		/// <param name="key">A  client-dependent object that identifies this folder in the directory archive.</param>
		/// <param name="parent">The parent GenericFolder of the newely created folder.</param>
		public GenericFolder(string name, object key, GenericFolder parent)
		{
			m_Name = name;
			m_Key = key;
			m_Parent = parent;
			m_IsAutoExcluded = false;
		}
		
		/// <summary>
		/// Initializes a new instance of the GenericFolder class without name, key and parent.
		/// </summary>
		public GenericFolder() : this(null, null, null)
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the GenericFolder class without key and parent.
		/// </summary>
		/// <param name="name">The folder's Windows API name.</param>
		public GenericFolder(string name) : this(name, null, null)
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the GenericFolder class without parent.
		/// </summary>
		/// <param name="name">The folder's Windows API name.</param>
		/// <param name="key">A  client-dependent object that identifies this folder in the directory archive.</param>
		public GenericFolder(string name, object key) : this(name, key, null)
		{
		}
		
		#region Serialization
		
		/// <summary>
		/// Serializes this instance of the GenericFolder class.
		/// </summary>
		/// <param name="w">A BinaryWriter to be used for serialization.</param>
		/// <remarks>This method serializes the folder itself and all of its subfolders.</remarks>
		public void Serialize(BinaryWriter w)
		{
			// The header and the field order below must stay in step with Deserialize, because the
			// stream carries no field tags.
			SerializationHeader.Write(w, @"GenericFolder");
			
			Version1Writer.Write1(w, m_Name);
			Version1Writer.Write1(w, m_OverrideDisplayText);
			w.Write(m_IsAutoExcluded);
			// Key is cast to string, so a folder whose key is a non-string object throws
			// InvalidCastException here.
			Version1Writer.Write1(w, (string)m_Key);
			w.Write((int)m_Purpose);
			w.Write(m_IsInboxFolder);
			int subfolderCount = m_Folders.Count;
			// Subfolders follow their parent's fields in depth-first order; a subfolder count of 0
			// marks a leaf.
			w.Write(subfolderCount);
			for (int i = 0; i != subfolderCount; ++i) {
				m_Folders[i].Serialize(w);
			}
		}
		
		/// <summary>
		/// Deserializes an instance of the GenericFolder class.
		/// </summary>
		/// <param name="r">A BinaryReader to be used for deserialization.</param>
		/// <returns>The deserialized GenericFolder instance including all of its subfolders. Their parents will be set correctly.</returns>
		public static GenericFolder Deserialize(BinaryReader r)
		{
			SerializationHeader.Verify(r, @"GenericFolder");
			
			GenericFolder result = new GenericFolder();
			
			result.m_Name = Version1Reader.Read1(r);
			result.m_OverrideDisplayText = Version1Reader.Read1(r);
			result.m_IsAutoExcluded = r.ReadBoolean();
			// The key is read back as a string no matter what object type it had before it was
			// written.
			result.Key = Version1Reader.Read1(r);
			result.Purpose = (RalviRioFolderPurpose)r.ReadInt32();
			result.m_IsInboxFolder = r.ReadBoolean();
			
			int subfolderCount = r.ReadInt32();
			for (int i = 0; i < subfolderCount; ++i) {
				GenericFolder subfolder = Deserialize(r);
				// Parent links are not stored in the stream and are rebuilt here from the nesting.
				subfolder.m_Parent = result;
				result.m_Folders.Add(subfolder);
			}
			
			return result;
		}
		
		#endregion
		
		/// <summary>
		/// Gets the folder's name.
		/// </summary>
		public string Name {
			get { return m_Name; }
			set { m_Name = value; }
		}
		
		/// <summary>
		/// Gets the name that should be displayed in the administration software instead of the Windows API name.
		/// </summary>
		public string OverrideDisplayText {
			get { return m_OverrideDisplayText; }
			set { m_OverrideDisplayText = value; }
		}
		
		/// <summary>
		/// Gets the user-facing name of the folder.
		/// </summary>
		public string DisplayText {
			get {
				if (m_OverrideDisplayText != null) {
					return m_OverrideDisplayText;
				} else {
					return m_Name;
				}
			}
		}
		
		/// <summary>
		/// Gets a boolean value indicating whether this folder is automatically excluded by default.
		/// </summary>
		public bool IsAutoExcluded {
			get { return m_IsAutoExcluded; }
			set { m_IsAutoExcluded = value; }
		}
		
		/// <summary>
		/// Gets a reference to a client-defined object that identifies this folder in the directory archive.
		/// </summary>
		public object Key {
			get { return m_Key; }
			set { m_Key = value; }
		}
		
		/// <summary>
		/// Gets or sets the folder's purpose.
		/// </summary>
		public RalviRioFolderPurpose Purpose {
			get { return m_Purpose; }
			set { m_Purpose = value; }
		}
		
		/// <summary>
		/// Gets or sets a boolean value indicating whether this folder is the native inbox folder.
		/// </summary>
		public bool IsInboxFolder {
			get { return m_IsInboxFolder; }
			set { m_IsInboxFolder = value; }
		}
		
		/// <summary>
		/// Gets the parent GenericFolder. Null if this instance is the root node.
		/// </summary>
		public GenericFolder Parent {
			get { return m_Parent; }
			set { m_Parent = value; }
		}
		
		/// <summary>
		/// Gets the path of this folder starting from the root node.
		/// </summary>
		public string Path {
			get {
				List<string> items = new List<string>();
				GenericFolder f = this;
				// The loop includes the root's name, usually null for a root made with the default
				// constructor; what that produces is decided by FolderNameEncoding.Unparse.
				do {
					items.Add(f.m_Name);
					f = f.m_Parent;
				} while (f != null);
				items.Reverse();
				return FolderNameEncoding.Unparse(items.ToArray());
			}
		}
		
		/// <summary>
		/// Returns a subfolder.
		/// </summary>
		/// <param name="path">A path string.</param>
		/// <param name="create">A boolean value that specifies whether a new folder should be created if the requested path does not exist.</param>
		/// <returns>The subfolder or null if it does not exist and create was false.</returns>
		public GenericFolder GetSubfolder(string path, bool create)
		{
			string[] parsedPath = FolderNameEncoding.Parse(path);
			GenericFolder result = this;
			foreach (string p in parsedPath) {
				GenericFolder next = result.GetSubfolder(p);
				if (next == null) {
					if (!create) {
						return null;
					} else {
						// Missing levels are created without a key, so RemoveEmptyFolders can
						// remove them later if nothing is placed under them.
						next = new GenericFolder(p, null, result);
						result.m_Folders.Add(next);
					}
				}
				result = next;
			}
			return result;
		}
		
		/// <summary>
		/// Returns a subfolder.
		/// </summary>
		/// <param name="name">The name of the subfolder.</param>
		/// <returns>The specified subfolder or null if the requested subfolder does not exist.</returns>
		public GenericFolder GetSubfolder(string name)
		{
			foreach (GenericFolder f in m_Folders) {
				// Lookup is ordinal and case-sensitive, while CompareNames sorts
				// case-insensitively, so "Inbox" and "inbox" can both exist.
				if (String.Compare(f.m_Name, name, StringComparison.Ordinal) == 0) {
					return f;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Gets the sub-folders of this folder.
		/// </summary>
		public List<GenericFolder> Folders {
			get { return m_Folders; }
		}
		
		/// <summary>
		/// Sorts this folder's subfolders.
		/// </summary>
		/// <param name="c">A Comparison delegate.</param>
		/// <param name="recursive">A boolean value. Specify true if the subfolders of the subfolders should be sorted as well.</param>
		public void SortFolders(Comparison<GenericFolder> c, bool recursive)
		{
			m_Folders.Sort(c);
			if (recursive) {
				foreach (GenericFolder subfolder in m_Folders) {
					subfolder.SortFolders(c, recursive);
				}
			}
		}
		
		/// <summary>
		/// Sorts the subfolders.
		/// </summary>
		/// <param name="recursive">A boolean value. Specify true to sort the subfolders of the subfolders, too.</param>
		public void SortFolders(bool recursive)
		{
			SortFolders(CompareNames, recursive);
		}
		
		private int CompareNames(GenericFolder x, GenericFolder y)
		{
			string xn = x.Name;
			// Null names sort as empty strings, so they come first and do not throw.
			if (xn == null) {
				xn = String.Empty;
			}
			string yn = y.Name;
			if (yn == null) {
				yn = String.Empty;
			}
			return String.Compare(xn, yn, StringComparison.InvariantCultureIgnoreCase);
		}
		
		/// <summary>
		/// Fixes the auto-exclude states of this folder's subfolders.
		/// </summary>
		public void PropagateAutoExcludeStateDown()
		{
			foreach (GenericFolder subfolder in m_Folders) {
				// Exclusion only spreads downward as true; a child that is already excluded under
				// a non-excluded parent keeps its state.
				if (m_IsAutoExcluded) {
					subfolder.m_IsAutoExcluded = true;
				}
				subfolder.PropagateAutoExcludeStateDown();
			}
		}
		
		/// <summary>
		/// Removes all nodes retaining no user data.
		/// </summary>
		public void RemoveEmptyFolders()
		{
			RemoveEmptyFoldersInternal();
		}
		
		private bool RemoveEmptyFoldersInternal()
		{
			// Children are cleaned first, so a chain of keyless folders collapses from the bottom
			// up. The root itself is never removed.
			m_Folders.RemoveAll(delegate (GenericFolder f) {
				return f.RemoveEmptyFoldersInternal();
			});
			// A folder counts as empty only when it has no key and no children left.
			return (Key == null) && (m_Folders.Count == 0);
		}
		
		/// <summary>
		/// Returns a string representation of this folder.
		/// </summary>
		/// <returns>A string containing the name and then item count of this GenericFolder.</returns>
		public override string ToString()
		{
			return m_Name + " - subitem count: " + m_Folders.Count.ToString() + ".";
		}
		
		/// <summary>
		/// Creates a hierarchy of GenericFolders.
		/// </summary>
		/// <param name="folders">The list of folders to create the hierarchy of.</param>
		/// <param name="f">A delegate used for determining the relationship of two folders.</param>
		/// <returns>The topmost object of the newely created hierarchy.</returns>
		public static GenericFolder CreateHierarchy(List<GenericFolder> folders, RelationshipVerifier f)
		{
			// The check is O(n²). If the verifier accepts more than one parent for a folder, it
			// gets added under each of them and Parent keeps the last one.
			foreach (GenericFolder left in folders) {
				foreach (GenericFolder right in folders) {
					if (left != right) {
						if (f(left, right)) {
							left.Folders.Add(right);
							right.Parent = left;
						}
					}
				}
			}
			
			// Every folder that is not claimed as a child goes under a new nameless, keyless root,
			// so the result always has exactly one top node.
			GenericFolder result = new GenericFolder();
			foreach (GenericFolder folder in folders) {
				if (folder.Parent == null) {
					result.Folders.Add(folder);
					folder.Parent = result;
				}
			}
			
			return result;
		}
		
		/// <summary>
		/// The delegate for use with CreateHierarchy.
		/// </summary>
		public delegate bool RelationshipVerifier(GenericFolder gfparent, GenericFolder gfchild);
		
		/// <summary>
		/// Flattens the folder hierarchy to a simple list.
		/// </summary>
		/// <returns>The simple list of GenericFolders.</returns>
		public List<GenericFolder> Flatten()
		{
			List<GenericFolder> result = new List<GenericFolder>();
			
			FlattenInternal(result);
			
			return result;
		}
		
		private void FlattenInternal(List<GenericFolder> dest)
		{
			// Pre-order: each folder comes before its subfolders, and the list includes this
			// folder itself.
			dest.Add(this);
			
			foreach (GenericFolder f in m_Folders) {
				f.FlattenInternal(dest);
			}
		}
		
		/// <summary>
		/// Creates a copy of this GenericFolder instance, including all metadata, the entire folder list whose parent is this instance.
		/// </summary>
		/// <returns>The copy of this instance.</returns>
		public GenericFolder Copy()
		{
			GenericFolder copy = new GenericFolder();
			copy.m_Name = m_Name;
			copy.m_OverrideDisplayText = m_OverrideDisplayText;
			copy.m_IsAutoExcluded = m_IsAutoExcluded;
			// The key is shared by reference, not copied. The copy's own Parent stays null.
			copy.m_Key = m_Key;
			copy.m_Purpose = m_Purpose;
			copy.m_IsInboxFolder = m_IsInboxFolder;
			foreach (GenericFolder f in m_Folders) {
				GenericFolder fcopy = f.Copy();
				copy.m_Folders.Add(fcopy);
				fcopy.Parent = copy;
			}
			
			return copy;
		}
		
		/// <summary>
		/// Adds a new subfolder.
		/// </summary>
		/// <param name="name">The Windows API name of the subfolder.</param>
		/// <returns>The subfolder.</returns>
		public GenericFolder AddSubfolder(string name)
		{
			// Empty names are refused because a path segment cannot be empty.
			if (String.IsNullOrEmpty(name)) {
				throw new ArgumentException("The subfolder name may not be null or empty.");
			}
			
			// An existing folder with the same name (ordinal match) is returned, so calling this
			// more than once gives the same folder.
			GenericFolder preexisting = GetSubfolder(name);
			if (preexisting != null) {
				return preexisting;
			}
				
			GenericFolder result = new GenericFolder(name, null, this);
			m_Folders.Add(result);
			return result;
		}
		
		/// <summary>
		/// Adds a whole subfolder path.
		/// </summary>
		/// <param name="names">An array containing the Windows API names of the subfolders to create.</param>
		/// <returns>The deepest subfolder created by this call.</returns>
		public GenericFolder AddHierarchy(string[] names)
		{
			if (names == null) {
				throw new ArgumentNullException("names");
			}
			
			GenericFolder result = this;
			foreach (string name in names) {
				result = result.AddSubfolder(name);
			}
			return result;
		}
	}
}
