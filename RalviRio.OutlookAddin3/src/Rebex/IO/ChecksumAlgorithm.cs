/*
 * Checksum algorithms identified by explicit, non-contiguous values, where zero names no
 * algorithm.
 */
using System.Runtime.InteropServices;

namespace Rebex.IO
{
  [ComVisible(false)]
  public enum ChecksumAlgorithm
  {
    SHA1 = 1,
    SHA256 = 3,
    SHA384 = 4,
    SHA512 = 5,
    MD5 = 7,
    SHA224 = 2,
    CRC32 = 9,
  }
}
