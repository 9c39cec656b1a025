/*
 * Declares factory methods that build a link, file or directory node from a name, a parent
 * directory and an ExtendedProperties set. Every parent parameter is typed IVfsDirectory, so no
 * factory call can place a node under a file or a link.
 */
namespace Rebex.IO.FileSystem.Internal
{
  internal interface IVfsNodeFactory
  {
    IVfsLink MakeNewLinkNode(
      string name,
      IVfsDirectory parentNode,
      ExtendedProperties extendedProperties);

    IVfsFile MakeNewFileNode(
      string name,
      IVfsDirectory parentNode,
      ExtendedProperties extendedProperties);

    IVfsDirectory MakeNewDirectoryNode(
      string name,
      IVfsDirectory parentNode,
      ExtendedProperties extendedProperties);
  }
}
