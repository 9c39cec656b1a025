/*
 * Steps reported during a batch operation, numbered from 1 so that zero names no step. Hierarchy
 * retrieval, file processing, directory processing and directory retrieval each have a start value
 * followed by outcome values such as retrieved, transferred, created, skipped or failed.
 * TransferCompleted (20) stands alone, with no start value.
 */
namespace Rebex.IO
{
  internal enum BatchOperationStep
  {
    HierarchyRetrievalStarted = 1,
    HierarchyRetrieved = 2,
    HierarchyRetrievalFailed = 3,
    FileProcessingStarted = 4,
    FileTransferStarting = 5,
    FileTransferred = 6,
    FileSkipped = 7,
    FileProcessingFailed = 8,
    DirectoryProcessingStarted = 9,
    DirectoryCreated = 10, // 0x0000000A
    DirectorySkipped = 11, // 0x0000000B
    DirectoryProcessingFailed = 12, // 0x0000000C
    FileDataBlockProcessed = 13, // 0x0000000D
    FileDeleted = 14, // 0x0000000E
    DirectoryDeleted = 15, // 0x0000000F
    DirectoryRetrievalStarted = 16, // 0x00000010
    DirectoryRetrieved = 17, // 0x00000011
    DirectoryRetrievalSkipped = 18, // 0x00000012
    DirectoryRetrievalFailed = 19, // 0x00000013
    TransferCompleted = 20, // 0x00000014
  }
}
