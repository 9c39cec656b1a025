/*
 * Fixes the shared SHA-2 implementation to SHA-256, and Create returns a new instance.
 */
namespace Rebex.Security.Cryptography
{
    internal class SHA256Managed : SHA2Managed
    {
        public SHA256Managed()
            : base(HashingAlgorithmId.SHA256)
        {
        }

        public new static SHA256Managed Create()
        {
            return new SHA256Managed();
        }
    }
}
