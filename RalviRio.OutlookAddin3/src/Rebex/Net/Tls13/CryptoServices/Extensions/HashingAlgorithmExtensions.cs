/*
 * Adds an extension that returns the hash size in bytes of a `HashingAlgorithm`, read through its
 * algorithm identifier.
 */
using System;
using Rebex.Security.Cryptography;

namespace Rebex.Net.Tls13.CryptoServices.Extensions
{
  internal static class HashingAlgorithmExtensions
  {
    public static HashSizeInBytes GetHashSizeInBytes(this HashingAlgorithm hashingAlgorithm)
    {
      if (hashingAlgorithm == null)
        throw new ArgumentNullException("hashingAlgorithm");

      return hashingAlgorithm.Algorithm.GetHashSizeInBytes();
    }
  }
}
