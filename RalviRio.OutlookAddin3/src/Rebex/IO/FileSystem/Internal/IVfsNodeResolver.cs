/*
 * Declares lookups from VfsPath values to nodes, either one at a time or as sequences. Each lookup
 * has a generic form constrained to reference types that implement IVfsNode. Existence checks work
 * by path or by node, and GetRootDirectory gives access to the root.
 */
using System.Collections.Generic;

namespace Rebex.IO.FileSystem.Internal
{
  internal interface IVfsNodeResolver
  {
    IEnumerable<IVfsNode> GetNodes(IEnumerable<VfsPath> nodePaths);

    IEnumerable<TNode> GetNodes<TNode>(IEnumerable<VfsPath> nodePaths)
      where TNode : class, IVfsNode;

    IVfsNode GetNode(VfsPath nodePath);

    TNode GetNode<TNode>(VfsPath nodePath) where TNode : class, IVfsNode;

    bool Exists(VfsPath nodePath);

    bool Exists(IVfsNode node);

    IVfsDirectory GetRootDirectory();
  }
}
