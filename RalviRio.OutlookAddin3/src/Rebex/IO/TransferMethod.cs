/*
 * Whether a transfer copies or moves, with Copy as the zero default.
 */
using System.Runtime.InteropServices;

namespace Rebex.IO
{
  [ComVisible(false)]
  public enum TransferMethod
  {
    Copy,
    Move,
  }
}
