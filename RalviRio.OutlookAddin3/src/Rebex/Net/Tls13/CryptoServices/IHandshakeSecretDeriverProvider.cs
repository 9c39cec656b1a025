/*
 * Builds a secret deriver from a named group and a local private key, and reports which groups it
 * supports.
 */
using System;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Security.Cryptography;

namespace Rebex.Net.Tls13.CryptoServices
{
    internal interface IHandshakeSecretDeriverProvider : IDisposable
    {
        IHandshakeSecretDeriver CreateDeriver(NamedGroup namedGroup, AsymmetricKeyAlgorithm privateKey);

        bool IsNamedGroupSupported(NamedGroup namedGroup);
    }
}
