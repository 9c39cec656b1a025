/*
 * A node that also enumerates its child nodes. It lists subdirectories and files separately, adds
 * a child, and returns an ISimpleVfsProvider from CreateFileSystem.
 */
using System.Collections.Generic;

namespace Rebex.IO.FileSystem.Internal
{
  internal interface IVfsDirectory : IVfsNode, IEnumerable<IVfsNode>
  {
    IEnumerable<IVfsDirectory> GetDirectories();

    IEnumerable<IVfsFile> GetFiles();

    IVfsNode Add(IVfsNode newNode);

    ISimpleVfsProvider CreateFileSystem();
  }
}
