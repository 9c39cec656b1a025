/*
 * Extensions on `HashingAlgorithmId` that report the hash size in bytes and hand out one shared
 * zero-filled buffer of that size per algorithm, cached in a concurrent dictionary.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using Rebex.Security.Cryptography;
using Rebex.Utils;

namespace Rebex.Net.Tls13.CryptoServices.Extensions
{
  internal static class HashingAlgorithmIdExtensions
  {
    static HashingAlgorithmIdExtensions()
    {
      _hashSizePlaceholders = new ConcurrentDictionary<HashingAlgorithmId, ArrayView<byte>>();
    }

    public static HashSizeInBytes GetHashSizeInBytes(this HashingAlgorithmId hashingAlgorithmId)
    {
      return new HashSizeInBytes(HashingAlgorithm.GetHashByteSize(hashingAlgorithmId).Value);
    }

    public static ArrayView<byte> GetHashSizePlaceholder(this HashingAlgorithmId hashingAlgorithmId)
    {
      // The buffer is built once per id and reused by every caller, so callers must not write into
      // it; for a 32-byte hash it is 32 zero bytes.
      return _hashSizePlaceholders.GetOrAdd(hashingAlgorithmId, hashAlgId => (ArrayView<byte>)new byte[hashAlgId.GetHashSizeInBytes()]);
    }

    private static readonly ConcurrentDictionary<HashingAlgorithmId, ArrayView<byte>> _hashSizePlaceholders;
  }
}
