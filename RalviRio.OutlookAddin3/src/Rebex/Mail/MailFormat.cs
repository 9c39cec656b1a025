/*
 * Message file format: MIME (the zero default) or Outlook .msg.
 */
using System.Runtime.InteropServices;

namespace Rebex.Mail
{
  [ComVisible(false)]
  public enum MailFormat
  {
    Mime,
    OutlookMsg,
  }
}
