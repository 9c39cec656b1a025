/*
 * Choices for a transfer when the target file already exists, with ThrowException as the zero
 * default.
 */
using System.Runtime.InteropServices;

namespace Rebex.IO
{
  [ComVisible(false)]
  public enum ActionOnExistingFiles
  {
    ThrowException,
    SkipAll,
    OverwriteAll,
    OverwriteOlder,
    OverwriteDifferentSize,
    ResumeIfPossible,
    Rename,
    OverwriteDifferentChecksum,
  }
}
