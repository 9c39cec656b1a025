/*
 * Kind of operation in progress, numbered 1 to 4 so that zero names none.
 */
using System.Runtime.InteropServices;

namespace Rebex.IO
{
  [ComVisible(false)]
  public enum TransferAction
  {
    Uploading = 1,
    Downloading = 2,
    Deleting = 3,
    Listing = 4,
  }
}
