/*
 * Immutable bundle for one extract call: the salt, the input keying material, the hash output size
 * and the hashing algorithm that KeyScheduleDeriver.Extract keys with the salt and runs in HMAC
 * mode. Values are stored as given, without checks.
 */
using Rebex.Net.Tls13.PseudoRandomComputation;
using Rebex.Security.Cryptography;

namespace Rebex.Net.Tls13.CryptoServices.KeySchedule
{
    internal class KeyScheduleExtractParameters
    {
        public KeyScheduleExtractParameters(
            PreBaseSecret salt,
            InputKeyingMaterial ikm,
            HashSizeInBytes hashSizeInBytes,
            HashingAlgorithm hashingAlgorithm)
        {
            Salt = salt;
            Ikm = ikm;
            HashSizeInBytes = hashSizeInBytes;
            HashingAlgorithm = hashingAlgorithm;
        }

        public PreBaseSecret Salt { get; private set; }

        public InputKeyingMaterial Ikm { get; private set; }

        public HashSizeInBytes HashSizeInBytes { get; private set; }

        public HashingAlgorithm HashingAlgorithm { get; private set; }
    }
}
