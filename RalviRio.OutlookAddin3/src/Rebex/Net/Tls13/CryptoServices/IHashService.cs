/*
 * Hashes handshake data with one fixed algorithm and exposes the current hash, the hash size and
 * the hash of empty input. It can be cloned.
 */
using System;
using Rebex.Net.Tls13.PseudoRandomComputation;
using Rebex.Security.Cryptography;
using Rebex.Utils;

namespace Rebex.Net.Tls13.CryptoServices
{
    internal interface IHashService : IDisposable
    {
        MessagesHash CurrentHash { get; }

        HashingAlgorithmId HashingAlgorithmId { get; }

        HashSizeInBytes HashSizeInBytes { get; }

        MessagesHash HashData(ArrayView<byte> hashData);

        MessagesHash EmptyArrayHash { get; }

        IHashService Clone();
    }
}
