namespace Rebex.Net.Tls13.CryptoServices
{
    /// <summary>
    /// A class holding the parameters for AEAD transformation.
    /// </summary>
    /// <remarks>
    /// This class will work with both a <see cref="Rebex.Security.Cryptography.GcmEncryptor"/> and
    /// <see cref="Rebex.Security.Cryptography.GcmDecryptor"/> transformation.
    /// </remarks>
    internal class AeadTransformParameters
    {
        /// <summary>
        /// The tag size setter stays public, so a holder of these parameters can change the tag
        /// size after construction; the block size cannot change.
        /// </summary>
        public AeadTransformParameters(AuthTagSizeInBytes tagSize, BlockSizeInBytes blockSize)
        {
            AuthTagSizeInBytes = tagSize;
            BlockSize = blockSize;
        }

        public BlockSizeInBytes BlockSize { get; private set; }

        public AuthTagSizeInBytes AuthTagSizeInBytes { get; set; }
    }
}
