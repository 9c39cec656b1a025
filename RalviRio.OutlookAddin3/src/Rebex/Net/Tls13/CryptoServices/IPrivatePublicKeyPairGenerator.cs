/*
 * Generates a fresh private and public key pair for the given named group.
 */
using System;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;

namespace Rebex.Net.Tls13.CryptoServices
{
    internal interface IPrivatePublicKeyPairGenerator : IDisposable
    {
        PrivatePublicKeyPair GeneratePair(NamedGroup namedGroup);
    }
}
