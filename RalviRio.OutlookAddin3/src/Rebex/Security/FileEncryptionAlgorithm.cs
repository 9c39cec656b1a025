using System.Runtime.InteropServices;

namespace Rebex.Security
{
    /// <summary>
    /// Encryption algorithms supported in the protected archive file format.
    /// 
    /// For more information, see <see cref="ProtectedArchive.FileFormat"/>.
    /// </summary>
    [ComVisible(false)]
    public enum FileEncryptionAlgorithm
    {
        /// <summary>
        /// Encrypts the data using AES XTS mode.
        /// </summary>
        AesXts = 0,

        /// <summary>
        /// Encrypts the data using AES CBC mode.
        /// </summary>
        AesCbc = 1,

        /// <summary>
        /// Encrypts the data using TripleDES CBC mode.
        /// </summary>
        TripleDesCbc = 2,

        /// <summary>
        /// Encrypts the data using Twofish CBC mode.
        /// </summary>
        TwofishCbc = 3
    }
}
