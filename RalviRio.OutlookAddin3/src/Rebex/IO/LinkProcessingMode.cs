/*
 * Whether links are followed, skipped or cause an exception, with FollowLinks as the zero default.
 */
using System.Runtime.InteropServices;

namespace Rebex.IO
{
  [ComVisible(false)]
  public enum LinkProcessingMode
  {
    FollowLinks,
    SkipLinks,
    ThrowExceptionOnLinks,
  }
}
