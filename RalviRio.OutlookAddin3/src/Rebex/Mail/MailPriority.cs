/*
 * Priority as -1, 0 or 1, so Normal is the zero default.
 */
using System.Runtime.InteropServices;

namespace Rebex.Mail
{
  [ComVisible(false)]
  public enum MailPriority
  {
    Low = -1,
    Normal = 0,
    High = 1,
  }
}
