/*
 * A folder tree in which the root has neither parent nor name, and child lists can be loaded
 * lazily. A node may know it has children (_hasChildFolders) while the list itself is not yet
 * loaded (_childFolders null). SetChildFolders fills that list, while FullName and Level walk up
 * the parent links. FindFolder follows a path of names, Clone copies to a chosen depth, and
 * ToGenericFolder builds a Folder tree with sorted children. Each node writes itself in binary
 * after an "FLDX1" signature, recursing into loaded children.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RalviRio.Common.Interfaces;
using SerializationHelper = global::BinaryStreamHelper;
using MsReadHelper = global::BinaryReadHelper;
using MsWriteHelper = global::BinaryWriteHelper;

namespace RalviRio.Common.Types
{
	internal sealed class FolderTreeNode
	{
		/// <summary>
		/// Depths as returned by Level: the root is 0, and each child is one more than its parent.
		/// </summary>
		public const int LevelRoot = 0;
		public const int LevelUser = 1;
		public const int LevelSource = 2;
		public const int LevelOtherFrom = 3;

		private FolderTreeNode _parentFolder;
		private string _name;
		private bool _hasChildFolders;
		/// <summary>
		/// Null while the children are not loaded, and also when there are none.
		/// </summary>
		private List<FolderTreeNode> _childFolders;

		private FolderTreeNode()
		{
			// For Deserialize
		}

		public FolderTreeNode(FolderTreeNode parentFolder, string name, bool hasChildFolders)
		{
			// Parent and name must both be null, for the root, or both be set. Any other mix
			// throws.
			if ((parentFolder == null && name != null) || (parentFolder != null && name == null))
			{
				throw new ArgumentOutOfRangeException("parentFolder+name");
			}
			_parentFolder = parentFolder;
			_name = name;
			_hasChildFolders = hasChildFolders;
			_childFolders = null;
		}

		public string Name
		{
			get
			{
				return _name;
			}
		}

		public string FullName
		{
			get
			{
				if (_parentFolder == null)
				{
					return null;
				}
				List<string> list = new List<string>();
				// Collects names while walking up and stops before the root, whose name is null.
				// For root, then A, then B, the result after Reverse is A, B.
				for (FolderTreeNode folderTreeNode = this; folderTreeNode != null && folderTreeNode._parentFolder != null; folderTreeNode = folderTreeNode._parentFolder)
				{
					list.Add(folderTreeNode._name);
				}
				list.Reverse();
				return FolderPaths.FromPath(list.ToArray());
			}
		}

		public FolderTreeNode ParentFolder
		{
			get
			{
				return _parentFolder;
			}
		}

		public int Level
		{
			get
			{
				if (_parentFolder == null)
				{
					return 0;
				}
				return _parentFolder.Level + 1;
			}
		}

		public bool HasChildFolders
		{
			get
			{
				return _hasChildFolders;
			}
		}

		public bool ChildFoldersAvailable
		{
			get
			{
				// Throws for a node with no children instead of returning false.
				if (!_hasChildFolders)
				{
					throw new InvalidOperationException();
				}
				return _childFolders != null;
			}
		}

		public IEnumerable<FolderTreeNode> ChildFolders
		{
			get
			{
				if (!_hasChildFolders || _childFolders == null)
				{
					throw new InvalidOperationException();
				}
				return _childFolders;
			}
		}

		public void SetChildFolders(IEnumerable<FolderTreeNode> childFolders)
		{
			if (childFolders == null)
			{
				throw new ArgumentNullException("childFolders");
			}
			List<FolderTreeNode> list = new List<FolderTreeNode>();
			foreach (FolderTreeNode item in childFolders)
			{
				// Each item is reparented to this node.
				item._parentFolder = this;
				list.Add(item);
			}
			// An empty sequence marks the node as childless, not as unloaded.
			if (list.Count == 0)
			{
				_hasChildFolders = false;
				_childFolders = null;
			}
			else
			{
				_hasChildFolders = true;
				_childFolders = list;
			}
		}

		public List<FolderTreeNode> GetAllFolders()
		{
			List<FolderTreeNode> list = new List<FolderTreeNode>();
			GetAllFolders(list);
			return list;
		}

		private void GetAllFolders(List<FolderTreeNode> list)
		{
			// Pre-order: each node comes before its descendants. This throws if some node has
			// children that are not loaded.
			list.Add(this);
			if (!HasChildFolders)
			{
				return;
			}
			foreach (FolderTreeNode childFolder in ChildFolders)
			{
				childFolder.GetAllFolders(list);
			}
		}

		public FolderTreeNode FindFolder(string[] folderPath, bool throwOnError)
		{
			return FindFolder(folderPath, int.MaxValue, throwOnError);
		}

		public FolderTreeNode FindFolder(string[] folderPath, int maxLevels, bool throwOnError)
		{
			if (folderPath == null)
			{
				throw new ArgumentNullException("folderPath");
			}
			FolderTreeNode folderTreeNode = this;
			// With maxLevels 0 this node is returned and the path is ignored.
			if (maxLevels == 0)
			{
				return folderTreeNode;
			}
			string[] array = folderPath;
			foreach (string name in array)
			{
				// A node with no children cannot match further path parts, so the lookup fails.
				if (folderTreeNode._hasChildFolders)
				{
					if (folderTreeNode._childFolders == null)
					{
						// Children that exist but are not loaded cannot be searched, so this
						// throws instead of reporting the folder as not found.
						throw new InvalidOperationException();
					}
					folderTreeNode = folderTreeNode._childFolders.Find((FolderTreeNode match) => match.Name == name);
				}
				else
				{
					folderTreeNode = null;
				}
				if (folderTreeNode == null)
				{
					if (throwOnError)
					{
						throw new UserErrorException(SR.FolderNotFound(FolderPaths.FromPath(folderPath)));
					}
					return null;
				}
				// Level counts from the tree root, not from this node. From the root with
				// maxLevels 1 and path A, B, the result is A.
				if (folderTreeNode.Level == maxLevels)
				{
					return folderTreeNode;
				}
			}
			return folderTreeNode;
		}

		public FolderTreeNode Clone(int maxLevels)
		{
			// This overload needs at least 1, and the copy it returns has no parent.
			if (maxLevels < 1)
			{
				throw new ArgumentOutOfRangeException("maxLevels");
			}
			return Clone(null, maxLevels);
		}

		public FolderTreeNode Clone(FolderTreeNode parentFolder, int maxLevels)
		{
			FolderTreeNode folderTreeNode = new FolderTreeNode();
			folderTreeNode._parentFolder = parentFolder;
			folderTreeNode._name = _name;
			folderTreeNode._hasChildFolders = _hasChildFolders;
			// Below the depth limit the copy keeps _hasChildFolders but has no list, so it looks
			// unloaded. Clone(1) on the root copies the root and its direct children, and those
			// children appear unloaded.
			if (_hasChildFolders && _childFolders != null && maxLevels > 0)
			{
				folderTreeNode._childFolders = new List<FolderTreeNode>(_childFolders.Count);
				for (int i = 0; i < _childFolders.Count; i++)
				{
					folderTreeNode._childFolders.Add(_childFolders[i].Clone(folderTreeNode, maxLevels - 1));
				}
			}
			return folderTreeNode;
		}

		public Folder ToGenericFolder()
		{
			Folder folder = new Folder(_name, FullName);
			if (HasChildFolders)
			{
				foreach (FolderTreeNode childFolder in ChildFolders)
				{
					Folder childGenericFolder = childFolder.ToGenericFolder();
					childGenericFolder.Parent = folder;
					folder.Folders.Add(childGenericFolder);
				}
				// Children are sorted by name, ignoring case under the current culture.
				folder.Folders.Sort((Folder a, Folder b) => string.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase));
			}
			return folder;
		}

		public void Serialize(BinaryWriter writer)
		{
			SerializationHelper.WriteSignature(writer, "FLDX1");
			MsWriteHelper.MSWriteString(writer, _name);
			// After the name comes the has-children flag. If that is set, a loaded flag follows,
			// and then, if loaded, a count and each child in turn.
			writer.Write(_hasChildFolders);
			if (_hasChildFolders)
			{
				if (_childFolders != null)
				{
					writer.Write(value: true);
					writer.Write(_childFolders.Count);
					for (int i = 0; i < _childFolders.Count; i++)
					{
						_childFolders[i].Serialize(writer);
					}
				}
				else
				{
					writer.Write(value: false);
				}
			}
		}

		public static FolderTreeNode Deserialize(BinaryReader reader)
		{
			SerializationHelper.RequireSignature(reader, "FLDX1");
			FolderTreeNode folderTreeNode = new FolderTreeNode();
			folderTreeNode._name = MsReadHelper.MSReadString(reader);
			folderTreeNode._hasChildFolders = reader.ReadBoolean();
			if (folderTreeNode._hasChildFolders && reader.ReadBoolean())
			{
				int num = reader.ReadInt32();
				// A loaded list is never empty, because SetChildFolders turns empty input into no
				// children. A count of zero is therefore treated as bad data.
				if (num == 0)
				{
					throw new InvalidDataException();
				}
				folderTreeNode._childFolders = new List<FolderTreeNode>();
				for (int i = 0; i < num; i++)
				{
					FolderTreeNode folderTreeNode2 = Deserialize(reader);
					folderTreeNode2._parentFolder = folderTreeNode;
					folderTreeNode._childFolders.Add(folderTreeNode2);
				}
			}
			return folderTreeNode;
		}
	}
}
