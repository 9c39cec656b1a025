/*
 * Chooses which string characters get escaped: the default set, non-ASCII, or HTML.
 */
using System.Runtime.InteropServices;

namespace Newtonsoft.Json
{
  [ComVisible(false)]
  public enum StringEscapeHandling
  {
    Default,
    EscapeNonAscii,
    EscapeHtml
  }
}
