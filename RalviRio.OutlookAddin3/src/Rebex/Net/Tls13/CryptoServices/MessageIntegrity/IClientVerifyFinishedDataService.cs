/*
 * Handles the client side of Finished integrity: it checks the server's verify data and computes
 * the client's own. Both use a base key, the transcript hash and a hashing algorithm.
 */
using System;
using Rebex.Net.Tls13.PseudoRandomComputation;
using Rebex.Security.Cryptography;
using Rebex.Utils;

namespace Rebex.Net.Tls13.CryptoServices.MessageIntegrity
{
    internal interface IClientVerifyFinishedDataService : IDisposable
    {
        bool VerifyServerData(Secret baseKy, MessagesHash transcriptHash, ArrayView<byte> serverVerifyData, HashingAlgorithmId hashingAlgorithmId);

        ArrayView<byte> CalculateClientVerifyData(Secret baseKey, MessagesHash transcriptHash, HashingAlgorithmId hashingAlgorithmId);
    }
}
