/*
 * Validation option flags 1, 2 and 4, each of which relaxes one check, and which can be combined.
 */
using System;
using System.Runtime.InteropServices;

namespace Rebex.Mail
{
  [Flags]
  [ComVisible(false)]
  public enum MailSignatureValidationOptions
  {
    SkipHeaderCheck = 1,
    SkipCertificateCheck = 2,
    IgnoreMissingNonSenderOriginators = 4,
  }
}
