/*
 * Chooses which members serialize: all unless opted out, only opted in, or fields.
 */
using System.Runtime.InteropServices;

namespace Newtonsoft.Json
{
  [ComVisible(false)]
  public enum MemberSerialization
  {
    OptOut,
    OptIn,
    Fields
  }
}
