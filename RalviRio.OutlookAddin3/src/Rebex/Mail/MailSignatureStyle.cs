/*
 * How a signature is attached: none, detached or enveloped.
 */
using System.Runtime.InteropServices;

namespace Rebex.Mail
{
  [ComVisible(false)]
  public enum MailSignatureStyle
  {
    None,
    Detached,
    Enveloped,
  }
}
