/*
 * Carries the secrets produced by one key-schedule step: base, client, server, binder and
 * resumption. The constructor insists that the base and client secrets are valid but accepts the
 * other three as given. Every getter throws once the object is disposed, and Dispose overwrites
 * each field with its default value, so the secrets can no longer be reached through this object.
 * KeyScheduleResult owns an instance and disposes it together with its encryptors and decryptors.
 */
using System;
using Rebex.Net.Tls13.PseudoRandomComputation;
using Rebex.Net.Tls13.Utils;

namespace Rebex.Net.Tls13.CryptoServices.KeySchedule
{
    // Backing field is intentionally not readonly. Readonly fields would not be cleared in a safe way
    internal sealed class KeyScheduleSecrets : IDisposable
    {
        private BinderSecret _binderSecret;
        private ResumptionSecret _resumptionSecret;
        private bool _disposed;
        private BaseSecret _baseSecret;
        private ClientSecret _clientSecret;
        private ServerSecret _serverSecret;

        public KeyScheduleSecrets(
            BaseSecret baseSecret,
            ClientSecret clientSecret,
            ServerSecret serverSecret,
            BinderSecret binderSecret,
            ResumptionSecret resumptionSecret)
        {
            // Only the base and client secrets are validated. The server, binder and resumption
            // secrets may be invalid or default.
            if (!baseSecret.IsValid)
                throw new ArgumentException("baseSecret");

            if (!clientSecret.IsValid)
                throw new ArgumentException("clientSecret");

            _baseSecret = baseSecret;
            _clientSecret = clientSecret;
            _serverSecret = serverSecret;
            _binderSecret = binderSecret;
            _resumptionSecret = resumptionSecret;
        }

        public BaseSecret BaseSecret
        {
            get
            {
                throwIfDisposed();
                return _baseSecret;
            }
        }

        public ClientSecret ClientSecret
        {
            get
            {
                throwIfDisposed();
                return _clientSecret;
            }
        }

        public ServerSecret ServerSecret
        {
            get
            {
                throwIfDisposed();
                return _serverSecret;
            }
        }

        public BinderSecret BinderSecret
        {
            get
            {
                throwIfDisposed();
                return _binderSecret;
            }
        }

        public ResumptionSecret ResumptionSecret
        {
            get
            {
                throwIfDisposed();
                return _resumptionSecret;
            }
        }

        /// <summary>
        /// A second call returns early. After the first call, the fields hold defaults and every
        /// getter throws.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                return;

            // Replaces each stored value with its default rather than only flagging disposal, so
            // this object keeps no reference to the secrets.
            _baseSecret = default(BaseSecret);
            _clientSecret = default(ClientSecret);
            _serverSecret = default(ServerSecret);
            _binderSecret = default(BinderSecret);
            _resumptionSecret = default(ResumptionSecret);
            _disposed = true;
        }

        /// <summary>
        /// Shared by all five getters, and reports this object's runtime type in the exception.
        /// </summary>
        private void throwIfDisposed()
        {
            if (_disposed)
                Tls13Tools.ThrowDisposedException(GetType());
        }
    }
}
