/*
 * Declares a node in a virtual file system, tied to its provider through FileSystemProvider. The
 * node carries its identity (name, extension, path, parent, protocol and type flags) and its
 * metadata (length, attributes, time info and extended properties). It also offers operations
 * whose names match ones on ISimpleVfsProvider. Each operation that changes the node returns an
 * IVfsNode rather than void.
 */
using System;
using System.Collections.Generic;


namespace Rebex.IO.FileSystem.Internal
{
  internal interface IVfsNode : IEnumerable<IVfsNode>
  {
    ISimpleVfsProvider FileSystemProvider { get; }

    string Protocol { get; }

    string Name { get; }

    string Extension { get; }

    VfsPath Path { get; }

    NodeType NodeType { get; }

    IVfsNode ParentNode { get; }

    bool IsDirectory { get; }

    bool IsRootDirectory { get; }

    bool IsFile { get; }

    bool IsLink { get; }

    long Length { get; }

    NodeAttributes Attributes { get; }

    NodeTimeInfo NodeTimeInfo { get; }

    bool IsDeleted { get; }

    /// <summary>
    /// Context is a settable object slot held by each node.
    /// </summary>
    object Context { get; set; }

    ExtendedProperties ExtendedProperties { get; }

    IEnumerable<IVfsNode> GetChildren();

    IEnumerable<IVfsNode> GetChildren(NodeType requiredType);

    NodeContent GetContent(NodeContentParameters contentParameters);

    IVfsNode Create();

    IVfsNode Delete();

    IVfsNode Rename(string newName);

    IVfsNode MoveTo(IVfsNode newParentNode);

    IVfsNode CopyTo(IVfsNode targetNode);

    IVfsNode SetContent(NodeContent content);

    IVfsNode SetAttributes(NodeAttributes attributes);

    IVfsNode SetNodeTimeInfo(NodeTimeInfo newTimeInfo);

    bool Exists();

    /// <summary>
    /// ChangeParent takes an IVfsDirectory, unlike MoveTo, which accepts any IVfsNode as the new
    /// parent.
    /// </summary>
    IVfsNode ChangeParent(IVfsDirectory newParent);

    /// <summary>
    /// VisitNode takes a function from a node to a bool and returns a bool.
    /// </summary>
    bool VisitNode(Func<IVfsNode, bool> node);
  }
}
