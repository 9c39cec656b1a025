/*
 * Overwrite conditions valued as powers of two (1, 2 and 4), with None as zero.
 */
using System.Runtime.InteropServices;

namespace Rebex.IO
{
  [ComVisible(false)]
  public enum OverwriteCondition
  {
    None = 0,
    SizeDiffers = 1,
    Older = 2,
    ChecksumDiffers = 4,
  }
}
