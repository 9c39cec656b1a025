/*
 * Fixes the shared SHA-2 implementation to SHA-512, and Create returns a new instance.
 */
namespace Rebex.Security.Cryptography
{
    internal class SHA512Managed : SHA2Managed
    {
        public SHA512Managed()
            : base(HashingAlgorithmId.SHA512)
        {
        }

        public new static SHA512Managed Create()
        {
            return new SHA512Managed();
        }
    }
}
