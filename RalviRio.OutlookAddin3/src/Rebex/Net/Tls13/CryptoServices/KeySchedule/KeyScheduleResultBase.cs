/*
 * Defines the read-only view shared by the owning key-schedule result and its non-disposing
 * wrapper. The view covers the active and inactive AEAD encryptor and decryptor, their presence
 * flags, the schedule type, the hash and cipher suite ids, the record counter, the secrets and the
 * role. Dispose and EnableDispose let each implementation decide whether it releases those
 * objects, and let callers recover the owning instance.
 */
using System;
using Rebex.Net.Tls13.RecordProtocol;
using Rebex.Security.Cryptography;

using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.CryptoServices.KeySchedule
{
    internal abstract class KeyScheduleResultBase : IDisposable
    {
        public abstract Optional<IAeadEncryptor> Encryptor { get; }

        public abstract Optional<IAeadDecryptor> Decryptor { get; }

        public abstract Optional<IAeadEncryptor> InactiveEncryptor { get; }

        public abstract Optional<IAeadDecryptor> InactiveDecryptor { get; }

        public abstract bool HasEncryptor { get; }

        public abstract bool HasDecryptor { get; }

        public abstract KeyScheduleType Type { get; }

        public abstract HashingAlgorithmId HashingAlgorithmId { get; }

        public abstract StandardCipherSuite CipherSuite { get; }

        public abstract RecordCounter RecordCounter { get; }

        public abstract KeyScheduleSecrets Secrets { get; }

        public abstract EndPointRole EndPointRole { get; }

        public abstract void Dispose();
        /// <summary>
        /// Returns the instance whose Dispose actually releases the underlying objects.
        /// </summary>
        public abstract KeyScheduleResultBase EnableDispose();
    }
}
