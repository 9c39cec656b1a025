/*
 * Holds the outcome of one key-schedule step: the active AEAD encryptor and decryptor, optional
 * inactive ones, the derived secrets, the hash and cipher suite ids, and a record counter of its
 * own. The instance owns those objects, and Dispose disposes every present encryptor and decryptor
 * plus the secrets, after which most getters throw. WithDisabledDispose hands out a wrapper whose
 * Dispose does nothing, so the holder can read the same objects without releasing them.
 * EnableDispose on that wrapper returns the owning instance, while on the owner it returns itself.
 */
using System;
using Rebex.Net.Tls13.RecordProtocol;
using Rebex.Net.Tls13.Utils;
using Rebex.Security.Cryptography;

using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.CryptoServices.KeySchedule
{
    /// <summary>
    /// Contains secrets produced by key schedule operation.
    /// </summary>
    internal sealed class KeyScheduleResult : KeyScheduleResultBase
    {
        private readonly StandardCipherSuite _cipherSuite;
        private readonly Optional<IAeadDecryptor> _decryptor;
        private readonly Optional<IAeadEncryptor> _encryptor;
        private readonly EndPointRole _endPointRole;
        private readonly HashingAlgorithmId _hashingAlgorithmId;
        /// <summary>
        /// These stay None when the shorter constructor is used.
        /// </summary>
        private readonly Optional<IAeadDecryptor> _inactiveDecryptor;
        private readonly Optional<IAeadEncryptor> _inactiveEncryptor;
        /// <summary>
        /// A new counter is created for each result and is not shared with any earlier result.
        /// </summary>
        private readonly RecordCounter _recordCounter;
        private readonly KeyScheduleType _type;
        /// <summary>
        /// Set by the first Dispose. After that, further Dispose calls do nothing and the checked
        /// getters throw.
        /// </summary>
        private bool _disposed;

        private readonly KeyScheduleSecrets _secrets;

        /// <summary>
        /// Builds a result with no inactive encryptor or decryptor.
        /// </summary>
        public KeyScheduleResult(
            EndPointRole endPointRole,
            KeyScheduleType type,
            Optional<IAeadEncryptor> encryptor,
            Optional<IAeadDecryptor> decryptor,
            KeyScheduleSecrets keyScheduleSecrets,
            HashingAlgorithmId hashingAlgorithmId,
            StandardCipherSuite cipherSuite)
            : this(
                endPointRole,
                type,
                encryptor,
                decryptor,
                Optional<IAeadEncryptor>.None,
                Optional<IAeadDecryptor>.None,
                keyScheduleSecrets,
                hashingAlgorithmId,
                cipherSuite)
        {
        }

        public KeyScheduleResult(
            EndPointRole endPointRole,
            KeyScheduleType type,
            Optional<IAeadEncryptor> encryptor,
            Optional<IAeadDecryptor> decryptor,
            Optional<IAeadEncryptor> inactiveEncryptor,
            Optional<IAeadDecryptor> inactiveDecryptor,
            KeyScheduleSecrets secrets,
            HashingAlgorithmId hashingAlgorithmId,
            StandardCipherSuite cipherSuite)
        {
            // Secrets are required because dispose calls into them without a null check. A type of
            // None is rejected, but role, hash id and cipher suite are stored unchecked.
            if (secrets == null)
                throw new ArgumentNullException("secrets");
            if (type == KeyScheduleType.None)
                throw new ArgumentException("type");

            _endPointRole = endPointRole;
            _type = type;
            _encryptor = encryptor;
            _inactiveEncryptor = inactiveEncryptor;
            _decryptor = decryptor;
            _inactiveDecryptor = inactiveDecryptor;
            _secrets = secrets;
            _hashingAlgorithmId = hashingAlgorithmId;
            _cipherSuite = cipherSuite;
            _recordCounter = new RecordCounter();
            _disposed = false;
        }

        public override Optional<IAeadEncryptor> Encryptor
        {
            get
            {
                throwIfDisposed();
                return _encryptor;
            }
        }

        public override Optional<IAeadDecryptor> Decryptor
        {
            get
            {
                throwIfDisposed();
                return _decryptor;
            }
        }

        public override Optional<IAeadEncryptor> InactiveEncryptor
        {
            get
            {
                throwIfDisposed();
                return _inactiveEncryptor;
            }
        }

        public override Optional<IAeadDecryptor> InactiveDecryptor
        {
            get
            {
                throwIfDisposed();
                return _inactiveDecryptor;
            }
        }

        /// <summary>
        /// Reads through Encryptor, so disposal is checked twice. Returns true only when an
        /// encryptor was supplied.
        /// </summary>
        public override bool HasEncryptor
        {
            get
            {
                throwIfDisposed();
                return Encryptor.IsSome;
            }
        }

        public override bool HasDecryptor
        {
            get
            {
                throwIfDisposed();
                return Decryptor.IsSome;
            }
        }

        public override KeyScheduleType Type
        {
            get
            {
                throwIfDisposed();
                return _type;
            }
        }

        public override HashingAlgorithmId HashingAlgorithmId
        {
            get
            {
                throwIfDisposed();
                return _hashingAlgorithmId;
            }
        }

        /// <summary>
        /// This getter and the next three skip the disposal check, so they still answer after
        /// Dispose. Secrets then returns an object whose own getters throw.
        /// </summary>
        public override StandardCipherSuite CipherSuite
        {
            get { return _cipherSuite; }
        }

        public override RecordCounter RecordCounter
        {
            get { return _recordCounter; }
        }

        public override KeyScheduleSecrets Secrets
        {
            get { return _secrets; }
        }

        public override EndPointRole EndPointRole
        {
            get { return _endPointRole; }
        }

        /// <summary>
        /// The flag is set only after dispose(true) returns. If an inner Dispose throws, the flag
        /// stays unset and a later call runs all the inner disposals again.
        /// </summary>
        public override void Dispose()
        {
            if (_disposed)
                return;

            dispose(true);
            _disposed = true;
        }

        /// <summary>
        /// The owner is already the disposing instance, so it returns itself; only the wrapper's
        /// override hands back a different object.
        /// </summary>
        public override KeyScheduleResultBase EnableDispose()
        {
            return this;
        }

        private void throwIfDisposed()
        {
            if (_disposed)
                Tls13Tools.ThrowDisposedException(GetType());
        }

        /// <summary>
        /// Disposes each present AEAD object through Match, doing nothing for None, in the order
        /// active encryptor, active decryptor, inactive encryptor, inactive decryptor, and finally
        /// the secrets.
        /// </summary>
        private void dispose(bool disposing)
        {
            if (disposing)
            {
                _encryptor.Match(
                    encryptor => encryptor.Dispose(),
                    () => { });

                _decryptor.Match(
                    decryptor => decryptor.Dispose(),
                    () => { });

                _inactiveEncryptor.Match(
                    encryptor => encryptor.Dispose(),
                    () => { });

                _inactiveDecryptor.Match(
                    decryptor => decryptor.Dispose(),
                    () => { });

                _secrets.Dispose();
            }
        }

        /// <summary>
        /// Lets this result be shared without giving away the right to release its keys. Disposing
        /// the returned wrapper leaves this instance untouched.
        /// </summary>
        internal KeyScheduleResultBase WithDisabledDispose()
        {
            return new NoDisposableKeyScheduleResult(this);
        }

        /// <summary>
        /// Forwards every member to the wrapped result. After the owner is disposed, the forwarded
        /// getters that check disposal throw here too.
        /// </summary>
        private class NoDisposableKeyScheduleResult : KeyScheduleResultBase
        {
            private readonly KeyScheduleResultBase _keyScheduleResultBaseImplementation;

            public NoDisposableKeyScheduleResult(KeyScheduleResultBase keyScheduleResult)
            {
                _keyScheduleResultBaseImplementation = keyScheduleResult;
            }

            public override Optional<IAeadEncryptor> Encryptor
            {
                get { return _keyScheduleResultBaseImplementation.Encryptor; }
            }

            public override Optional<IAeadDecryptor> Decryptor
            {
                get { return _keyScheduleResultBaseImplementation.Decryptor; }
            }

            public override Optional<IAeadEncryptor> InactiveEncryptor
            {
                get { return _keyScheduleResultBaseImplementation.InactiveEncryptor; }
            }

            public override Optional<IAeadDecryptor> InactiveDecryptor
            {
                get { return _keyScheduleResultBaseImplementation.InactiveDecryptor; }
            }

            public override bool HasEncryptor
            {
                get { return _keyScheduleResultBaseImplementation.HasEncryptor; }
            }

            public override bool HasDecryptor
            {
                get { return _keyScheduleResultBaseImplementation.HasDecryptor; }
            }

            public override KeyScheduleType Type
            {
                get { return _keyScheduleResultBaseImplementation.Type; }
            }

            public override HashingAlgorithmId HashingAlgorithmId
            {
                get { return _keyScheduleResultBaseImplementation.HashingAlgorithmId; }
            }

            public override StandardCipherSuite CipherSuite
            {
                get { return _keyScheduleResultBaseImplementation.CipherSuite; }
            }

            public override RecordCounter RecordCounter
            {
                get { return _keyScheduleResultBaseImplementation.RecordCounter; }
            }

            public override KeyScheduleSecrets Secrets
            {
                get { return _keyScheduleResultBaseImplementation.Secrets; }
            }

            public override EndPointRole EndPointRole
            {
                get { return _keyScheduleResultBaseImplementation.EndPointRole; }
            }

            /// <summary>
            /// Does nothing, so the wrapped result keeps ownership of its encryptors, decryptors
            /// and secrets.
            /// </summary>
            public override void Dispose()
            {
            }

            /// <summary>
            /// Returns the wrapped owner, whose Dispose really releases the objects.
            /// </summary>
            public override KeyScheduleResultBase EnableDispose()
            {
                return _keyScheduleResultBaseImplementation;
            }
        }
    }
}
