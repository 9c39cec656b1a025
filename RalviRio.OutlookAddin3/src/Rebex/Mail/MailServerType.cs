/*
 * Server kind, either None (zero) or Iis.
 */
using System.Runtime.InteropServices;

namespace Rebex.Mail
{
  [ComVisible(false)]
  public enum MailServerType
  {
    None,
    Iis,
  }
}
