/*
 * Reason codes for a file system error. Unspecified is zero, the named errors run from 1 to 14 in
 * declaration order, and CustomError is written explicitly as 15, the value it would also get
 * implicitly.
 */
namespace Rebex.IO
{
  internal enum FilesystemExceptionStatus
  {
    Unspecified,
    FileNotFound,
    PathNotFound,
    AccessDenied,
    InvalidHandle,
    SeekFault,
    WriteFault,
    ReadFault,
    SharingViolation,
    DiskFull,
    AlreadyExists,
    OpenFailed,
    InvalidPath,
    DirectoryNotEmpty,
    OperationCanceled,
    CustomError = 15, // 0x0000000F
  }
}
