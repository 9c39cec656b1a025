/*
 * Presents a folder tree node to a tree control through ITreeNodeInfo, loading child folders from
 * the message service only when Children is first read. Fetched folders are stored on the wrapped
 * node and wrapped in new instances that share the same service and image key. The list of
 * wrappers is cached until ResetChildren is called.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using RalviRio.Common.Types;
using RalviRio.Core;

namespace RalviRio.Controls
{
	public sealed class TreeNodeInfoOnFolderTreeNode : ITreeNodeInfo
	{
		private readonly IMessageService mailService;
		private readonly FolderTreeNode folderTreeNode;
		private readonly string imageKey;
		private string overrideText;
		private List<ITreeNodeInfo> children;

		public TreeNodeInfoOnFolderTreeNode([NotNull] IMessageService service, [NotNull] FolderTreeNode folderTreeNode, string imageKey)
		{
			if (service == null)
				throw new ArgumentNullException("service");

			if (folderTreeNode == null)
				throw new ArgumentNullException("folderTreeNode");

			this.mailService = service;
			this.folderTreeNode = folderTreeNode;
			this.imageKey = imageKey;
		}

		[NotNull]
		public FolderTreeNode FolderTreeNode { get { return this.folderTreeNode; } }

		[NotNull]
		public object UnderlyingObject { get { return this.folderTreeNode; } }

		public string OverrideText { get { return this.overrideText; } set { this.overrideText = value; } }
		/// <summary>
		/// OverrideText, when set, replaces the folder name both as display text and as the sort
		/// key.
		/// </summary>
		public string Text { get { return this.overrideText ?? this.folderTreeNode.Name; } }
		public string ImageKey { get { return this.imageKey; } }

		public bool HasChildren { get { return this.folderTreeNode.HasChildFolders; } }

		public bool ChildrenLoaded
		{
			get
			{
				// Callers must check HasChildren first, because asking about loading on a
				// childless node throws.
				if (!this.HasChildren)
					throw new InvalidOperationException();

				return this.folderTreeNode.ChildFoldersAvailable;
			}
		}

		[NotNull]
		public IEnumerable<ITreeNodeInfo> Children
		{
			get
			{
				if (this.children == null)
				{
					var list = new List<ITreeNodeInfo>();

					if (!this.folderTreeNode.ChildFoldersAvailable)
					{
						// Fetches one level below this folder by its full name. When no children
						// come back, an empty array is stored, so the node receives a child list
						// either way.
						FolderTreeNode folderWithChildren = this.mailService.ReadFolders(this.folderTreeNode.FullName, 1, true);
						if (folderWithChildren.HasChildFolders)
							this.folderTreeNode.SetChildFolders(folderWithChildren.ChildFolders);
						else
							this.folderTreeNode.SetChildFolders(new FolderTreeNode[0]);
					}

					if (this.folderTreeNode.HasChildFolders)
					{
						foreach (var childNode in this.folderTreeNode.ChildFolders)
						{
							list.Add(new TreeNodeInfoOnFolderTreeNode(this.mailService, childNode, this.imageKey));
						}
						// Children are sorted case-insensitively by Text; newly made wrappers have
						// no override, so this gives folder-name order.
						list.Sort((a, b) => string.Compare(((TreeNodeInfoOnFolderTreeNode)a).Text, ((TreeNodeInfoOnFolderTreeNode)b).Text, StringComparison.CurrentCultureIgnoreCase));
					}

					this.children = list;
				}

				return this.children;
			}
		}

		/// <summary>
		/// Only the cached wrappers are dropped; the folder node is left untouched, so any child
		/// folders already set on it are kept.
		/// </summary>
		public void ResetChildren()
		{
			this.children = null;
		}
	}
}
