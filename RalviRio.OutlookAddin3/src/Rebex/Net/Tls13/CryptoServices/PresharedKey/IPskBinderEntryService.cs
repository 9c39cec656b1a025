/*
 * Computes a pre-shared key binder entry from a base key and raw transcript bytes, using the given
 * hashing algorithm.
 */
using System;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.PseudoRandomComputation;
using Rebex.Security.Cryptography;
using Rebex.Utils;

namespace Rebex.Net.Tls13.CryptoServices.PresharedKey
{
    internal interface IPskBinderEntryService : IDisposable
    {
        PskBinderEntry CreatePskBinderEntry(Secret baseKey, ArrayView<byte> transcriptRawData, HashingAlgorithmId hashingAlgorithmId);
    }
}
