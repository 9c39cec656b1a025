/*
 * A node that refers to another node. TargetNode and GetRealTargetNode return nodes, while the two
 * Try forms return a FindLinkTargetResult instead.
 */
using System.Collections.Generic;

namespace Rebex.IO.FileSystem.Internal
{
  internal interface IVfsLink : IVfsNode, IEnumerable<IVfsNode>
  {
    IVfsNode TargetNode { get; }

    IVfsNode GetRealTargetNode();

    FindLinkTargetResult TryGetTargetNode();

    FindLinkTargetResult TryGetRealTargetNode();
  }
}
