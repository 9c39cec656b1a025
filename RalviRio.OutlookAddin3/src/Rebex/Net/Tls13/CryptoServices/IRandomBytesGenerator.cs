/*
 * Returns the requested number of random bytes as an array view.
 */
using System;
using Rebex.Utils;

namespace Rebex.Net.Tls13.CryptoServices
{
    internal interface IRandomBytesGenerator : IDisposable
    {
        ArrayView<byte> GenerateRandomBytes(int numberOfBytes);
    }
}
