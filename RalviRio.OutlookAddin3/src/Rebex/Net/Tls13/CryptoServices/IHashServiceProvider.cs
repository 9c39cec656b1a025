/*
 * Maps a cipher suite or a hashing algorithm id to a hash service or a raw hashing algorithm. It
 * also reports which cipher suites are supported.
 */
using System;
using Rebex.Security.Cryptography;

namespace Rebex.Net.Tls13.CryptoServices
{
    internal interface IHashServiceProvider : IDisposable
    {
        IHashService CreateHashService(StandardCipherSuite cipherSuite);

        IHashService CreateHashService(HashingAlgorithmId hahAlgorithmId);

        bool IsCipherSuiteSupported(StandardCipherSuite cipherSuite);

        HashingAlgorithm CreateHashingAlgorithm(HashingAlgorithmId hahAlgorithmId);

        HashingAlgorithmId GetHashAlgorithmIdForCipherSuite(StandardCipherSuite cipherSuite);
    }
}
