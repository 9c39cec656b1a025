/*
 * Fixes the shared SHA-2 implementation to SHA-384, and Create returns a new instance.
 */
namespace Rebex.Security.Cryptography
{
    internal class SHA384Managed : SHA2Managed
    {
        public SHA384Managed()
            : base(HashingAlgorithmId.SHA384)
        {
        }

        public new static SHA384Managed Create()
        {
            return new SHA384Managed();
        }
    }
}
