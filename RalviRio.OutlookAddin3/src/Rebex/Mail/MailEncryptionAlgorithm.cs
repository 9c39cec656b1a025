/*
 * Encryption algorithms where None (-2) and Unsupported (-1) sit below zero and the algorithms
 * proper start at TripleDES (0). GOST_28147_89 is hidden from property grids and IntelliSense by
 * its attributes.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Rebex.Mail
{
  [ComVisible(false)]
  public enum MailEncryptionAlgorithm
  {
    None = -2,
    Unsupported = -1,
    TripleDES = 0,
    DES = 1,
    RC2 = 2,
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    GOST_28147_89 = 3,
    AES128 = 4,
    AES192 = 5,
    AES256 = 6,
  }
}
