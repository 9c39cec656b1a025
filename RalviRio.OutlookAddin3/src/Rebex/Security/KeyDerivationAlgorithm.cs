using System.Runtime.InteropServices;

namespace Rebex.Security
{
    /// <summary>
    /// Key derivation algorithms supported in the protected archive file format.
    /// </summary>
    [ComVisible(false)]
    public enum KeyDerivationAlgorithm
    {
        /// <summary>
        /// Derives the key as described in RFC 2898.
        /// </summary>
        Rfc2898 = 0
    }
}
