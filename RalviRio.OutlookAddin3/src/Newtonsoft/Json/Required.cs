/*
 * Levels of requiredness for a member: default, null allowed, always, or never null.
 */
using System.Runtime.InteropServices;

namespace Newtonsoft.Json
{
  [ComVisible(false)]
  public enum Required
  {
    Default,
    AllowNull,
    Always,
    DisallowNull
  }
}
