/*
 * Hash choices where Default is zero and SHA1 takes 1 implicitly, while the rest are set
 * explicitly from 2 to 7.
 */
using System.Runtime.InteropServices;

namespace Rebex.Mail
{
  [ComVisible(false)]
  public enum MailHashingAlgorithm
  {
    Default,
    SHA1,
    SHA224 = 2,
    SHA256 = 3,
    SHA384 = 4,
    SHA512 = 5,
    MD4 = 6,
    MD5 = 7,
  }
}
