/*
 * Handles the server side of Finished integrity: it checks the client's verify data against the
 * client handshake traffic secret and transcript hash. It also computes the server's own verify
 * data.
 */
using System;
using Rebex.Net.Tls13.PseudoRandomComputation;
using Rebex.Security.Cryptography;
using Rebex.Utils;

namespace Rebex.Net.Tls13.CryptoServices.MessageIntegrity
{
    internal interface IServerVerifyFinishedDataService : IDisposable
    {
        bool VerifyClientData(Secret clientHandshakeTrafficSecret, MessagesHash transcriptHash, ArrayView<byte> verifyClientData, HashingAlgorithmId hashingAlgorithmId);

        ArrayView<byte> CalculateServerVerifyData(Secret baseKey, MessagesHash transcriptHash, HashingAlgorithmId hashingAlgorithmId);
    }
}
