/*
 * An item with byte-range Read and Write, a Seek from a FileSeekOrigin that returns a long, and
 * Flush.
 */
namespace Rebex.IO
{
  internal interface IFile : IItem
  {
    int Read(byte[] buffer, int offset, int count);

    void Write(byte[] buffer, int offset, int count);

    long Seek(FileSeekOrigin origin, long offset);

    void Flush();
  }
}
