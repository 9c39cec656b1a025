/*
 * Turns the peer's public key bytes and derivation parameters into a shared Secret.
 */
using System;
using Rebex.Net.Tls13.PseudoRandomComputation;
using Rebex.Security.Cryptography;
using Rebex.Utils;

namespace Rebex.Net.Tls13.CryptoServices
{
    internal interface IHandshakeSecretDeriver : IDisposable
    {
        Secret DeriveSecret(ArrayView<byte> otherPublicKey, KeyDerivationParameters parameters);
    }
}
