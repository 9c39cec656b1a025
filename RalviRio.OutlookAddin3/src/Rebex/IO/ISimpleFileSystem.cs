/*
 * Declares file system access in which every call identifies items by a plain string path. It
 * covers opening directories with a mask, opening files with an open mode and an access mode,
 * creating and deleting directories, and deleting files. It also covers reading and writing
 * ItemInfo, copying, renaming, and building a FilesystemInfo.
 */
namespace Rebex.IO
{
  internal interface ISimpleFileSystem
  {
    IDirectory OpenDirectory(string path, string mask);

    IFile OpenFile(
      string path,
      FileOpenMode openMode,
      FileAccessMode accessMode);

    void CreateDirectory(string path);

    void DeleteDirectory(string path);

    void DeleteFile(string path);

    ItemInfo GetItemInfo(string path);

    void SetItemInfo(string path, ItemInfo info);

    void Copy(string sourcePath, string targetPath);

    void Rename(string sourcePath, string targetPath);

    FilesystemInfo CreateFilesystemInfo();
  }
}
