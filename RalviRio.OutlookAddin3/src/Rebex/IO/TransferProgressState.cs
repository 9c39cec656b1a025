/*
 * Progress stages of a transfer numbered 1 to 5, where TransferCompleted has the highest value.
 */
using System.Runtime.InteropServices;

namespace Rebex.IO
{
  [ComVisible(false)]
  public enum TransferProgressState
  {
    DirectoryProcessing = 1,
    FileTransferring = 2,
    FileTransferred = 3,
    DataBlockProcessed = 4,
    TransferCompleted = 5,
  }
}
