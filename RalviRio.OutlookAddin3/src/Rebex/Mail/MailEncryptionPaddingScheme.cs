/*
 * Encryption padding choice: Default (zero), PKCS #1 or OAEP.
 */
using System.Runtime.InteropServices;

namespace Rebex.Mail
{
  [ComVisible(false)]
  public enum MailEncryptionPaddingScheme
  {
    Default,
    Pkcs1,
    Oaep,
  }
}
