/*
 * Declares a virtual file system provider that combines node lookup, node creation and keyed
 * property access with disposal, and adds operations that change nodes. Most operations have one
 * overload that takes an IVfsNode and another that takes a VfsPath, so a caller can act on a node
 * object or on just its path. Create, Rename, Copy, Move, Delete, SetContent, SetNodeAttributes
 * and SetNodeTimeInfo return an IVfsNode rather than void. Queries return lengths, attributes,
 * time info, content or sequences of children.
 */
using System;
using System.Collections.Generic;

namespace Rebex.IO.FileSystem.Internal
{
  internal interface ISimpleVfsProvider : IExtendedPropertyAccessor, IVfsNodeFactory, IDisposable, IVfsNodeResolver
  {
    string Protocol { get; }

    VfsProviderCapabilities Capabilities { get; }

    /// <summary>
    /// Context is a settable object slot on the provider, separate from the Context property on
    /// each IVfsNode.
    /// </summary>
    object Context { get; set; }

    IVfsNode Create(IVfsNode parentNode, IVfsNode childNode);

    IVfsNode Create(VfsPath parentPath, IVfsNode childNode);

    IVfsNode Rename(IVfsNode node, string newName);

    IVfsNode Rename(VfsPath originalPath, string newName);

    /// <summary>
    /// Copy has overloads for a node or a path on each side, except path to path. Move, by
    /// contrast, has all four combinations.
    /// </summary>
    IVfsNode Copy(IVfsNode sourceFile, IVfsNode targetNode);

    IVfsNode Copy(IVfsNode sourceFile, VfsPath targetPath);

    IVfsNode Copy(VfsPath sourceFile, IVfsNode targetNode);

    IVfsNode Move(IVfsNode nodeToMove, IVfsNode newParentNode);

    IVfsNode Move(VfsPath nodeToMove, VfsPath targetNodePath);

    IVfsNode Move(VfsPath nodeToMove, IVfsNode newParentNode);

    IVfsNode Move(IVfsNode nodeToMove, VfsPath newParentNodePath);

    IVfsNode Delete(IVfsNode nodeToDelete);

    IVfsNode Delete(VfsPath path);

    NodeContent GetContent(VfsPath nodePath, NodeContentParameters contentParameters);

    NodeContent GetContent(IVfsNode node, NodeContentParameters contentParameters);

    IVfsNode SetContent(VfsPath nodePath, NodeContent newContent);

    IVfsNode SetContent(IVfsNode node, NodeContent newContent);

    IVfsNode SetNodeAttributes(IVfsNode node, NodeAttributes nodeAttributes);

    IVfsNode SetNodeAttributes(VfsPath nodePath, NodeAttributes attributes);

    long GetNodeLength(IVfsNode node);

    long GetNodeLength(VfsPath nodePath);

    NodeAttributes GetNodeAttributes(IVfsNode node);

    NodeAttributes GetNodeAttributes(VfsPath nodePath);

    NodeTimeInfo GetNodeTimeInfo(IVfsNode node);

    NodeTimeInfo GetNodeTimeInfo(VfsPath nodePath);

    IVfsNode SetNodeTimeInfo(IVfsNode node, NodeTimeInfo newTimeInfo);

    IVfsNode SetNodeTimeInfo(VfsPath nodePath, NodeTimeInfo newTimeInfo);

    /// <summary>
    /// Both GetChildrenForNode overloads default nodeType to NodeType.All (-1, every bit set), so
    /// by default every type flag is requested. TNode must be a reference type that implements
    /// IVfsNode.
    /// </summary>
    IEnumerable<TNode> GetChildrenForNode<TNode>(
      IVfsNode parentNode,
      NodeType nodeType = NodeType.All)
      where TNode : class, IVfsNode;

    IEnumerable<TNode> GetChildrenForNode<TNode>(
      VfsPath parentNodePath,
      NodeType nodeType = NodeType.All)
      where TNode : class, IVfsNode;

    /// <summary>
    /// Converts a node to the VfsPath form that the path-based overloads accept.
    /// </summary>
    VfsPath NodeToPath(IVfsNode node);
  }
}
