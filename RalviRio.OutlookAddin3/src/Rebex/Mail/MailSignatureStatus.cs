/*
 * Signature problem flags, one bit each from 1 to 16, so a zero value has none of them set.
 */
using System;
using System.Runtime.InteropServices;

namespace Rebex.Mail
{
  [ComVisible(false)]
  [Flags]
  public enum MailSignatureStatus
  {
    CertificateNotValid = 1,
    CertificateNotAvailable = 2,
    SignatureNotValid = 4,
    MissingSender = 8,
    SenderSignatureMissing = 16, // 0x00000010
  }
}
