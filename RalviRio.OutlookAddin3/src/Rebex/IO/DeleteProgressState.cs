/*
 * Progress stages of a delete operation, numbered from 1, where DeleteCompleted has the highest
 * value.
 */
using System.Runtime.InteropServices;

namespace Rebex.IO
{
  [ComVisible(false)]
  public enum DeleteProgressState
  {
    FileDeleting = 1,
    FileDeleted = 2,
    DirectoryProcessing = 3,
    DirectoryDeleted = 4,
    DeleteCompleted = 5,
  }
}
