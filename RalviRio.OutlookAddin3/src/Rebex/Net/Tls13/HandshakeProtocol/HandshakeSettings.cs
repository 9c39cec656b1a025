namespace Rebex.Net.Tls13.HandshakeProtocol {
    using System;
    using System.Linq;
    using Rebex.Net.Tls13.CryptoServices;
    using Rebex.Net.Tls13.CryptoServices.PresharedKey;
    using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
    using Rebex.Net.Tls13.Utils;
    using Rebex.Utils;
    using Rebex.Utils.Functional;

    /// <summary>
    ///     Helper class aggregating necessary Handshake negotiation settings.
    /// </summary>
    internal class HandshakeSettings : IDisposable {
        private bool _disposed;
        private ServerName _serverName;
        private ArrayView<ProtocolVersion> _protocolVersions;
        private Optional<ICertificateService> _overrideCertificateService;
        private readonly ArrayView<StandardCipherSuite> _cipherSuites;
        private readonly ArrayView<NamedGroup> _namedGroups;
        private readonly ArrayView<SignatureScheme> _signatureAlgorithms;
        private bool _disableServerNameIndication;
        private bool _generateKeyShares;
        private bool _useEarlyData;
        private bool _allowPostHandshakeAuthentication;
        private Optional<TlsParameters> _legacyTlsParameters;
        private ArrayView<PskSessionTicket> _pskSessionTickets;
        private ArrayView<PskKeyExchangeMode> _pskKeyExchangeModes;

        /// <summary>
        /// The three collections are required to be non-empty, and each empty one is rejected by
        /// name. After construction, CipherSuites, NamedGroups and SignatureAlgorithms cannot be
        /// replaced because they have no setter.
        /// </summary>
        public HandshakeSettings(ArrayView<StandardCipherSuite> cipherSuites, ArrayView<NamedGroup> namedGroups, ArrayView<SignatureScheme> signatureAlgorithms) {
            if (cipherSuites.IsEmpty) {
                throw new ArgumentException("Collection cannot be empty.", "cipherSuites");
            }

            if (namedGroups.IsEmpty) {
                throw new ArgumentException("Collection cannot be empty.", "namedGroups");
            }

            if (signatureAlgorithms.IsEmpty) {
                throw new ArgumentException("Collection cannot be empty.", "signatureAlgorithms");
            }

            _cipherSuites = cipherSuites;

            _namedGroups = namedGroups;
            // When the feature toggle disallows finite-field Diffie-Hellman, those groups are
            // filtered out. The filtered list is checked again, because a caller could pass only
            // FFDH groups, and that input would otherwise leave no usable group.
            if (!Tls13FeatureToggles.Handshake_NamedGroups_AllowFfDh) {
                _namedGroups = namedGroups.RemoveFfDhNamedGroups().ToArray();
                if (_namedGroups.Count == 0)
                {
                    throw new ArgumentException("NamedGroups collection is empty after removing FFDH groups.");
                }
            }

            _signatureAlgorithms = signatureAlgorithms;

            // set default values
            _protocolVersions = new[] { ProtocolVersion.Tls13, ProtocolVersion.Tls12 };
            _disableServerNameIndication = false;
            _overrideCertificateService = Optional<ICertificateService>.None;
            _generateKeyShares = true;
            _useEarlyData = false;
            // The default comes from a feature toggle rather than a constant, so it can differ
            // between builds even though callers never set it.
            _allowPostHandshakeAuthentication = Tls13FeatureToggles.Handshake_EnablePostHandshakeAuth;
            _legacyTlsParameters = Optional<TlsParameters>.None;
            _pskSessionTickets = ArrayView<PskSessionTicket>.Empty;
            // By default, both PSK-only and PSK with (EC)DHE key exchange modes are offered.
            _pskKeyExchangeModes = new[] { PskKeyExchangeMode.psk_ke, PskKeyExchangeMode.psk_dhe_ke };

            // Every property accessor calls ThrowIfDisposed. Any use of this object after Dispose
            // therefore fails instead of returning stale settings.
            _disposed = false;
        }

        /// <summary>
        /// Gets or sets specified server name. For default usage for client connection <see cref="CryptoServices.ServerName.IpAddress"/> should be used.
        /// </summary>
        public ServerName ServerName {
            get {
                ThrowIfDisposed();

                return _serverName;
            }
            set {
                ThrowIfDisposed();

                _serverName = value;
            }
        }

        /// <summary>
        ///     Gets or sets modified collection of supported TLS protocol versions.
        /// </summary>
        public ArrayView<ProtocolVersion> ProtocolVersions {
            get {
                ThrowIfDisposed();

                return _protocolVersions;
            }
            set {
                ThrowIfDisposed();

                _protocolVersions = value;
            }
        }

        /// <summary>
        ///     Gets or sets circumvented certificate service. This property must not be null.
        /// </summary>
        public Optional<ICertificateService> OverrideCertificateService {
            get {
                ThrowIfDisposed();

                return _overrideCertificateService;
            }
            set {
                ThrowIfDisposed();

                _overrideCertificateService = value;
            }
        }

        /// <summary>
        ///     Gets or sets modified settings related to negotiation of legacy TLS parameters.
        /// </summary>
        public Optional<TlsParameters> LegacyTlsParameters {
            get {
                ThrowIfDisposed();

                return _legacyTlsParameters;
            }
            set {
                ThrowIfDisposed();

                _legacyTlsParameters = value;
            }
        }

        /// <summary>
        ///     Gets modified collection of supported cipher suites.
        /// </summary>
        public ArrayView<StandardCipherSuite> CipherSuites {
            get {
                ThrowIfDisposed();

                return _cipherSuites;
            }
        }

        /// <summary>
        ///     Gets modified collection of supported named groups.
        /// </summary>
        public ArrayView<NamedGroup> NamedGroups {
            get {
                ThrowIfDisposed();

                return _namedGroups;
            }
        }

        /// <summary>
        ///     Gets modified collection of supported signature algorithms.
        /// </summary>
        public ArrayView<SignatureScheme> SignatureAlgorithms {
            get {
                ThrowIfDisposed();

                return _signatureAlgorithms;
            }
        }

        /// <summary>
        ///     Gets or sets flag whether the client should disclose its server name identity in the Client Hello Message.
        /// </summary>
        public bool DisableServerNameIndication {
            get {
                ThrowIfDisposed();

                return _disableServerNameIndication;
            }
            set {
                ThrowIfDisposed();

                _disableServerNameIndication = value;
            }
        }

        /// <summary>
        ///     Gets or sets flag whether the client should generate key shares and include them in ClientHello message.
        /// </summary>
        public bool GenerateKeyShares {
            get {
                ThrowIfDisposed();

                return _generateKeyShares;
            }
            set {
                ThrowIfDisposed();

                _generateKeyShares = value;
            }
        }

        /// <summary>
        ///     Gets or sets flag whether the client should attempt to send early data.
        /// </summary>
        public bool UseEarlyData {
            get {
                ThrowIfDisposed();

                return _useEarlyData;
            }
            set {
                ThrowIfDisposed();

                _useEarlyData = value;
            }
        }

        /// <summary>
        ///     Gets or sets flag whether the client allows authentication after handshake is finished.
        /// </summary>
        public bool AllowPostHandshakeAuthentication {
            get {
                ThrowIfDisposed();

                return _allowPostHandshakeAuthentication;
            }
            set {
                ThrowIfDisposed();

                _allowPostHandshakeAuthentication = value;
            }
        }

        /// <summary>
        ///     Gets or sets collection of PSK sessions tickets this client is able to use.
        /// </summary>
        public ArrayView<PskSessionTicket> PskSessionTickets {
            get {
                ThrowIfDisposed();

                return _pskSessionTickets;
            }
            set {
                ThrowIfDisposed();

                _pskSessionTickets = value;
            }
        }

        /// <summary>
        ///     Gets or sets collection of supported PSK key exchange modes.
        /// </summary>
        public ArrayView<PskKeyExchangeMode> PskKeyExchangeModes {
            get {
                ThrowIfDisposed();

                return _pskKeyExchangeModes;
            }
            set {
                ThrowIfDisposed();

                _pskKeyExchangeModes = value;
            }
        }

        /// <summary>
        ///     Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose() {
            if (_disposed) {
                return;
            }

            Dispose(true);
            _disposed = true;
        }

        /// <summary>
        ///     Internal dispose method releasing all the resources.
        /// </summary>
        /// <param name="disposing"> Whether any managed object should be disposed. </param>
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                OverrideCertificateService.Match(service => service.Dispose(), () => { });
            }
        }

        /// <summary>
        ///     Internally ensures the object has not been disposed.
        /// </summary>
        protected virtual void ThrowIfDisposed() {
            if (_disposed) {
                Tls13Tools.ThrowDisposedException(GetType());
            }
        }
    }
}
