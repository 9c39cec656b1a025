/*
 * Wraps the TLS 1.3 key-schedule primitives behind IKeyScheduleDeriver. Each method checks that
 * the instance has not been disposed, unpacks a parameter object and forwards the call to
 * KeyDerivationFunctions or HkdfFunctions. The instance holds no key material, only a disposed
 * flag, so after Dispose every call throws through ThrowIfDisposed.
 */
using System;
using Rebex.Net.Tls13.PseudoRandomComputation;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.CryptoServices.KeySchedule
{
    internal class KeyScheduleDeriver : IKeyScheduleDeriver, IDisposable
    {
        private bool _disposed;

        public KeyScheduleDeriver()
        {
            _disposed = false;
        }

        /// <summary>
        /// Reads Hash from the parameters, which only the MessagesHash constructor of
        /// KeyScheduleDeriverParameters fills. Context and Length are not used on this path.
        /// </summary>
        public Secret DeriveSecret(KeyScheduleDeriverParameters keyScheduleDeriverParameters)
        {
            ThrowIfDisposed();

            return KeyDerivationFunctions.DeriveSecret(
                keyScheduleDeriverParameters.Secret,
                keyScheduleDeriverParameters.Label,
                keyScheduleDeriverParameters.Hash,
                keyScheduleDeriverParameters.Hmac);
        }

        /// <summary>
        /// Uses Context and Length rather than Hash, so either parameter constructor works. With
        /// the hash constructor, Length is zero and Context is the cast transcript hash.
        /// </summary>
        public Secret ExpandLabel(KeyScheduleDeriverParameters keyScheduleDeriverParameters)
        {
            ThrowIfDisposed();
            return KeyDerivationFunctions.ExpandLabel(
                keyScheduleDeriverParameters.Secret,
                keyScheduleDeriverParameters.Label,
                keyScheduleDeriverParameters.Context,
                keyScheduleDeriverParameters.Length,
                keyScheduleDeriverParameters.Hmac);
        }

        public PseudoRandomKey Extract(KeyScheduleExtractParameters keyScheduleExtractParameters)
        {
            ThrowIfDisposed();

            return HkdfFunctions.Extract(
                (ArrayView<byte>)keyScheduleExtractParameters.Salt,
                keyScheduleExtractParameters.Ikm,
                (int)keyScheduleExtractParameters.HashSizeInBytes,
                (salt, ikm) =>
                {
                    // Computes an HMAC keyed with the salt over the input keying material. This
                    // changes KeyMode and the key on the caller's HashingAlgorithm object itself,
                    // so that object stays in HMAC mode, keyed with the salt, after Extract
                    // returns.
                    var hashingFunction = keyScheduleExtractParameters.HashingAlgorithm;
                    hashingFunction.KeyMode = Rebex.Security.Cryptography.HashingAlgorithmKeyMode.HMAC;
                    hashingFunction.SetKey(salt.AsArray());
                    return (ArrayView<byte>)hashingFunction.ComputeHash(ikm.AsArray());
                });
        }

        /// <summary>
        /// Only sets the flag; a second call returns early.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                return;

            _disposed = true;
        }

        protected void Dispose(bool disposed)
        {

        }

        protected virtual void ThrowIfDisposed()
        {
            if (_disposed)
                Tls13Tools.ThrowDisposedException(GetType());
        }
    }
}
