/*
 * Derives a shared secret from a peer's raw public key, and returns this side's own raw public
 * key.
 */
namespace Rebex.Security.Cryptography.Interfaces
{
    internal interface ISharedSecretProvider
    {
        byte[] GetSharedSecret(byte[] otherRawPublicKey);
    }

    internal interface IRawPublicKeyProvider
    {
        byte[] GetRawPublicKey();
    }
}
