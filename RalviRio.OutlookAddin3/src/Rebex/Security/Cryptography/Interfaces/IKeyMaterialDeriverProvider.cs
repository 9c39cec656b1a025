/*
 * Returns a key material deriver bound to the other side's public key.
 */
namespace Rebex.Security.Cryptography.Interfaces
{
    internal interface IKeyMaterialDeriverProvider
    {
        KeyMaterialDeriver GetKeyMaterialDeriver(Pkcs.PublicKeyInfo otherPublicKey);
    }
}
