/*
 * Validates a TLS 1.3 ServerHello or HelloRetryRequest against the client's last ClientHello and
 * derives the secrets that follow. Checks cover the negotiated version, the legacy session, the
 * compression method and cipher suite, the PSK exchange mode, and the key share groups. Each check
 * returns a Tls13Result, and the results are chained with SelectMany and Bind. On the
 * HelloRetryRequest path, a fresh key pair is stored on the ClientHandshakeStartPseudoMessage and
 * new ClientHello extensions are built around it. Shared state must be set in order: HashService
 * must be stored before ensureEarlySecret and generateHandshakeSecrets read it, LastTlsSecrets
 * holds the early and then the handshake secrets, and the client keys are destroyed once the
 * handshake secrets are generated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates.Server;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.PseudoRandomComputation;
using Rebex.Net.Tls13.Utils;
using Rebex.Security.Cryptography;
using Rebex.Utils;
using Rebex.Utils.Functional;
using Rebex.Net.Tls13.CryptoServices.PresharedKey;

namespace Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates.Client
{
    /// <summary>
    /// Represents the 'Wait Server Hello' TLS connection state.
    /// </summary>
    internal partial class ClientWaitForServerHelloState : HandshakeConnectionStateBase
    {
        /// <summary>
        /// Checks the server respects the client's PSK exchange mode.
        /// </summary>
        /// <param name="serverKeyShareData">The server's key share data.</param>
        /// <param name="lastClientHello">The last client's 'ClientHello'.</param>
        /// <returns><see cref="Unit"/> when the exchange mode is respected, otherwise an alert.</returns>
        private static Tls13Result<Unit> checkServerRespectsClientPskExchangeMode(ServerKeyShareData serverKeyShareData, ClientHelloMessage lastClientHello)
        {
			// Without a PSK ticket, no exchange-mode rule applies and the check passes.
			return serverKeyShareData.PskFullTicket.Match(
				pskTicket =>
				{
					// Single() throws unless the last ClientHello carries exactly one
					// PskKeyExchangeModes extension, so a ticket is expected to come with that
					// extension.
					var pskMode = lastClientHello
						.GetExtensions(ExtensionType.PskKeyExchangeModes)
						.Single()
						.AsTypedExtension<PskKeyExchangeModesExtension>();

					var serverKeyShare = serverKeyShareData.KeyShareServerHello;
					// If the client allowed only psk_ke, the server must not send a key share. If
					// both modes are allowed, or neither is, neither branch fires and any server
					// choice is accepted.
					if (pskMode.IsPskOnlyKeAllowed() && !pskMode.IsPskDheKeAllowed() && serverKeyShare.IsSome)
					{
						return Tls13Error.CreateIllegalParameterAlert($"{nameof(ClientWaitForServerHelloState)}/{nameof(checkServerRespectsClientPskExchangeMode)} - " +
							$"ClientHello does not allow PskDHeKe in the {nameof(PskKeyExchangeModesExtension)}, but ServerHello contains KeyServerShare extension.");
					}

					// If the client allowed only psk_dhe_ke, the server must send a key share,
					// because a (EC)DHE exchange is required.
					if (!pskMode.IsPskOnlyKeAllowed() && pskMode.IsPskDheKeAllowed() && serverKeyShare.IsNone)
					{
						return Tls13Error.CreateIllegalParameterAlert($"{nameof(ClientWaitForServerHelloState)}/{nameof(checkServerRespectsClientPskExchangeMode)} - " +
							$"ClientHello does not allow Psk(only)ke in the {nameof(PskKeyExchangeModesExtension)}, but ServerHello does not contain KeyServerShare extension.");
					}

					return Unit.Default.ToTls13Result();
				},
				() => Unit.Default.ToTls13Result());
        }

        /// <summary>
        /// Logs the negotiation details.
        /// </summary>
        /// <param name="serverKeyShareData">The server key share data.</param>
        /// <param name="serverHelloVersion">The TLS version in the 'ServerHello' message.</param>
        /// <param name="namedGroup">The named group.</param>
        /// <param name="selectedCipherSuite">The selected cipher suite.</param>
        /// <returns><see cref="Unit"/>.</returns>
        private Unit logNegotiatingMessage(ServerKeyShareData serverKeyShareData, ProtocolVersion serverHelloVersion, NamedGroup namedGroup, StandardCipherSuite selectedCipherSuite)
        {
            Log.Write(LogLevel.Info, "TLS", () => StringUtil.Format("Negotiating {0}, {1}, {2}.", new object[] { serverHelloVersion.ToLongString(), namedGroup.ToLongString(), selectedCipherSuite.ToLongString() }));

            if (serverKeyShareData.PskFullTicket.IsSome)
            {
                // UnsafeGetValue is reached only after the IsSome check above, so the value is
                // present here.
                var sessionTicket = serverKeyShareData.PskFullTicket.UnsafeGetValue().SessionTicket;
                Log.Write(LogLevel.Info, "TLS", "Trying to resume session using PSK ticket.");
                // The verbose message formats two dates, so it is built only when verbose logging
                // is enabled.
                if (Log.IsLogEnabled(LogLevel.Verbose))
                {
                    Log.Write(LogLevel.Verbose, "TLS",
                        StringUtil.Format("PSK session ticket (created: {0:yyyy-MM-dd HH:mm:ss}, valid to: {1:yyyy-MM-dd HH:mm:ss}).", new object[] { sessionTicket.CreationDate, sessionTicket.ValidTo }));
                }
            }

            return Unit.Default;
        }

        /// <summary>
        /// Checks the  <cref="ServerHelloMessage"/> contains valid protocol version, i.e. is TLS v1.3.
        /// </summary>
        /// <param name="serverHelloMessage">The <cref="serverHelloMessage"/> provided by the TLS server.</param>
        /// <returns>The computed protocol version.</returns>
        private static Tls13Result<ProtocolVersion> checkServerHelloVersion(ServerHelloMessage serverHelloMessage)
        {
            // Random values marked as coming from an older TLS version are rejected with
            // illegal_parameter before any extension is examined.
            if (serverHelloMessage.HasOldTlsVersionFlagInRandomValue())
            {
                return Tls13Error.CreateIllegalParameterAlert(
                    $"{nameof(ClientWaitForServerHelloState)}/{nameof(checkServerHelloVersion)} - ServerHello message - found old TLS version flag in the Random value.");
            }

            var versionsExtensions = serverHelloMessage.GetExtensions(ExtensionType.SupportedVersions);
            // Both a missing SupportedVersions extension and duplicate ones are rejected, which
            // makes the Single() call below safe.
            if (!versionsExtensions.Any() || versionsExtensions.Count() > 1)
            {
                return Tls13Error.CreateIllegalParameterAlert(
                    $"{nameof(ClientWaitForServerHelloState)}/{nameof(checkServerHelloVersion)} - SupportedVersions extension - " +
                    "invalid number of extensions (expected 1).");
            }

            var supportedVersions = versionsExtensions.Single().AsTypedExtension<SupportedVersionsExtension>();
            // The server's form of the extension must carry one selected version rather than a
            // list.
            if (!supportedVersions.HasSelectedVersion)
            {
                return Tls13Error.CreateIllegalParameterAlert(
                    $"{nameof(ClientWaitForServerHelloState)}/{nameof(checkServerHelloVersion)} - SupportedVersions extension - " +
                    "SupportedVersions does not have valid SelectedVersion property.");
            }

            // Only TLS 1.3 is accepted, and that same value is returned on success.
            if (supportedVersions.SelectedVersion != ProtocolVersion.Tls13)
            {
                return Tls13Error.CreateIllegalParameterAlert($"{nameof(ClientWaitForServerHelloState)}/{nameof(checkServerHelloVersion)} - " +
                    $"SupportedVersions extension - expected {nameof(ProtocolVersion.Tls13)} version.");
            }

            return supportedVersions.SelectedVersion.ToTls13Result();
        }

        /// <summary>
        /// Uses the synthetic client hello.
        /// </summary>
        /// <param name="clientHello">The client hello.</param>
        /// <param name="hashAlgId">The hashing algorithm identifier.</param>
        private Tls13Result<ClientHelloMessage> useSynteticClientHello(ClientHelloMessage clientHello, HashingAlgorithmId hashAlgId)
        {
            // A hashing algorithm for hashAlgId is created on each call and disposed when the
            // using block ends, after the synthetic message is produced.
            using (HashingAlgorithm hashingAlgorithm = _hashServiceProvider.CreateHashingAlgorithm(hashAlgId))
            {
                return clientHello.WithSynteticTranscriptHash(hashingAlgorithm).ToTls13Result();
            }
        }

        /// <summary>
        /// Analyzes the server's message. Handles the algorithms used for connection.
        /// </summary>
        /// <param name="serverMessage">The server message.</param>
        /// <param name="clientHello">The client hello.</param>
        /// <returns>The selected <see cref="StandardCipherSuite"/>.</returns>
        private static Tls13Result<StandardCipherSuite> analyzeServerMessage(ServerHelloMessage serverMessage, ClientHelloMessage clientHello)
        {
            // Checks run in order: legacy session, then compression method, then cipher suites.
            // The first two results are discarded, and only the selected cipher suite is returned.
            return checkLegacySession(serverMessage, clientHello)
                .SelectMany(checkLegacySessionResult => checkCompressionMethod(serverMessage), (checkLegacySessionResult, checkCompressionResult) => new { checkLegacySessionResult, checkCompressionResult })
                .SelectMany(a => checkCipherSuites(serverMessage, clientHello), (a, selectedCipherSuite) => selectedCipherSuite);
        }

        /// <summary>
        /// Checks the message is the first HelloRetry request received, allowing just one.
        /// </summary>
        private Tls13Result<Unit> checkIsFirstHelloRetry()
        {
            // This passes only when exactly one ServerHelloMessage is among the recorded handshake
            // messages. With two or more, or none, it returns unexpected_message, which limits the
            // client to one retry.
            if (GetHandshakeMessages<ServerHelloMessage>().Count() == 1)
            {
                return Unit.Default.ToTls13Result();
            }

            return Tls13Error.CreateUnexpectedMessageAlert($"{nameof(ClientWaitForServerHelloState)}/{nameof(checkIsFirstHelloRetry)} - " +
                "HelloRetryRequest message - received HelloRetryRequestMessage, but one was already processed.");
        }

        /// <summary>
        /// Creates the new client hello extensions, which will be sent to the server.
        /// </summary>
        /// <param name="clientHello">The client hello.</param>
        /// <param name="serverCookie">Optional server's cookie.</param>
        /// <param name="serverKeyShareExtension">The server key share extension.</param>
        /// <returns>The newly created extensions.</returns>
        private IEnumerable<Extension> createNewClientHelloExtensions(ClientHelloMessage clientHello, Optional<CookieExtension> serverCookie, KeyShareHelloRetryRequestExtension serverKeyShareExtension)
        {
            var selectedGroup = serverKeyShareExtension.SelectedGroup;

            // NOTE: We always generate new keys for the HelloRetry case, do not reuse keys of the first one, even though the specification allows this.
            var clientStartMessage = GetHandshakeMessage<ClientHandshakeStartPseudoMessage>().UnsafeGetValue();
            // A new key pair is always generated for the group the server selected. It is added to
            // the start pseudo-message so that generateHandshakeSecrets can later find the private
            // key by group.
            var pair = _privatePublicKeyPairGenerator.GeneratePair(selectedGroup);
            clientStartMessage.AddKeysForNamedGroup(new PrivatePublicKeyForNamedGroup(pair, selectedGroup));

            // KeyShare, EarlyData and PreSharedKey are dropped from the previous hello, and a
            // single-entry key share for the selected group goes first. For example, [KeyShare,
            // SupportedVersions, PreSharedKey] becomes [KeyShare(new), SupportedVersions].
            var clientHelloExtensions = clientHello.Extensions
                .Where(extension => extension.ExtensionType != ExtensionType.KeyShare &&
                                    extension.ExtensionType != ExtensionType.EarlyData &&
                                    extension.ExtensionType != ExtensionType.PreSharedKey)
                .Prepend(new KeyShareClientHelloExtension(new[]{ new KeyShareEntry(serverKeyShareExtension.SelectedGroup, pair.PublicKey) }));

            // Any server cookie is echoed ahead of everything else, giving the order Cookie,
            // KeyShare, and then the remaining extensions.
            return serverCookie.Match(
                cookieExtension => clientHelloExtensions.Prepend(cookieExtension),
                () => clientHelloExtensions);
        }

        /// <summary>
        /// Tries the parse server cookie.
        /// </summary>
        /// <param name="message">The <see cref="ServerHelloMessage"/>.</param>
        /// <returns>The server cookie, if there is any.</returns>
        private static Tls13Result<Optional<CookieExtension>> tryParseServerCookie(ServerHelloMessage message)
        {
            var cookieExtensions = message.GetExtensions(ExtensionType.Cookie);
            // At most one cookie is allowed; zero cookies yields None rather than an error.
            if (cookieExtensions.Count() > 1)
            {
                return Tls13Error.CreateIllegalParameterAlert(
                    $"{nameof(ClientWaitForServerHelloState)}/{nameof(tryParseServerCookie)} - " +
                    "Cookie extension - invalid number of extensions (expected max 1).");
            }

            // SingleOrDefault cannot throw here because the count is already known to be zero or
            // one.
            var extension = cookieExtensions.SingleOrDefault();
            return (extension != null)
                ? extension.AsTypedExtension<CookieExtension>().Some()
                : Optional<CookieExtension>.None;
        }

        /// <summary>
        /// Checks the HelloRetry <see cref="KeyShareHelloRetryRequestExtension"/> respects the client's <see cref="KeyShareClientHelloExtension"/>.
        /// </summary>
        /// <param name="serverKeyShareExtension">Server key share extension.</param>
        /// <param name="clientKeyShareExtension">Client key share extension.</param>
        private static Tls13Result<Unit> checkHelloRetryKeyShareRespectsClientKeyShares(
            KeyShareHelloRetryRequestExtension serverKeyShareExtension,
            Extension clientKeyShareExtension)
        {
            // The retry must ask for a group the client did not already send a share for. For
            // example, if the client sent an x25519 share and the HelloRetryRequest selects
            // x25519, an illegal_parameter alert is returned.
            if (clientKeyShareExtension.AsTypedExtension<KeyShareClientHelloExtension>().ClientShares.Any(entry => entry.Group.Equals(serverKeyShareExtension.SelectedGroup)))
            {
                return Tls13Error.CreateIllegalParameterAlert($"{nameof(ClientWaitForServerHelloState)}/{nameof(checkHelloRetryKeyShareRespectsClientKeyShares)} - " +
                    "KeyShare extension - unexpected KeyShareEntry. KeyShareClientHello extension does not allow server entry.");
            }

            return Unit.Default;
        }


        /// <summary>
        /// Parses the HelloRetry key share.
        /// </summary>
        /// <param name="message">The  <see cref="ServerHelloMessage"/>.</param>
        /// <returns>The <see cref="KeyShareHelloRetryRequestExtension"/>.</returns>
        private static Tls13Result<KeyShareHelloRetryRequestExtension> parseHelloRetryKeyShare(ServerHelloMessage message)
        {
            var keyShareExtensions = message.GetExtensions(ExtensionType.KeyShare);
            // Exactly one KeyShare extension is required, which makes the First() call below safe.
            if (keyShareExtensions.Count() != 1)
            {
                return Tls13Error.CreateIllegalParameterAlert(
                    $"{nameof(ClientWaitForServerHelloState)}/{nameof(parseHelloRetryKeyShare)} - " +
                    "KeyShare extension - invalid number of extensions (expected 1).");
            }

            // The typed extension converts implicitly into a successful Tls13Result.
            return keyShareExtensions.First().AsTypedExtension<KeyShareHelloRetryRequestExtension>();
        }

        /// <summary>
        /// Checks the HelloRetry <see cref="KeyShareHelloRetryRequestExtension"/> respects the client's <see cref="KeyShareClientHelloExtension"/>.
        /// </summary>
        /// <param name="serverKeyShareExtension">Server key share extension.</param>
        /// <param name="clientKeyShareExtension">Client key share extension.</param>
        private static Tls13Result<Unit> checkHelloRetryKeyShare(
            KeyShareHelloRetryRequestExtension serverKeyShareExtension,
            NamedGroupExtension clientKeyShareExtension)
        {
            // The selected group must appear in the client's supported groups list. The alert text
            // matches the one in checkHelloRetryKeyShareRespectsClientKeyShares.
            if (!clientKeyShareExtension.List.Any(entry => entry.Equals(serverKeyShareExtension.SelectedGroup)))
            {
                return Tls13Error.CreateIllegalParameterAlert($"{nameof(ClientWaitForServerHelloState)}/{nameof(checkHelloRetryKeyShare)} - " +
                    "KeyShare extension - unexpected KeyShareEntry. KeyShareClientHello extension does not allow server entry.");
            }

            return Unit.Default;
        }

        /// <summary>
        /// Creates the hash service.
        /// </summary>
        /// <param name="selectedCipherSuite">The selected cipher suite.</param>
        private Tls13Result<IHashService> createHashService(StandardCipherSuite selectedCipherSuite)
        {
            return _hashServiceProvider.CreateHashService(selectedCipherSuite).ToTls13Result();
        }

        /// <summary>
        /// Stores the <see cref="IHashService"/> as a property, for later use.
        /// </summary>
        /// <param name="hashService">The hash service.</param>
        private Tls13Result<Unit> StoreHashService(IHashService hashService)
        {
            // ensureEarlySecret and generateHandshakeSecrets read HashService with UnsafeGetValue,
            // so this must run before either of them.
            HashService = hashService.Some();
            return Unit.Default;
        }

        /// <summary>
        /// Checks the server key share.
        /// </summary>
        /// <param name="keyShareServerHello">The optional <see cref="KeyShareServerHelloExtension"/>.</param>
        /// <param name="clientKeyShareExtension">The client's key share extension.</param>
        private Tls13Result<Unit> checkServerKeyShare(Optional<KeyShareServerHelloExtension> keyShareServerHello, NamedGroupExtension clientKeyShareExtension)
        {
            // This is null when no HelloRetryRequest has been recorded. SingleOrDefault throws if
            // more than one is recorded.
            var helloRetryMessage = this.GetHandshakeMessages<ServerHelloMessage>().SingleOrDefault(message => message.IsHelloRetryRequestMessage);

            // When the server sends no key share, the check passes only if there was no
            // HelloRetryRequest. After a retry, a ServerHello without a key share is rejected.
            return keyShareServerHello.Match(
                shKeyShare =>
                {
                    var serverShareGroup = shKeyShare.ServerShare.Group;
                    // The ServerHello's share group must be one of the client's supported groups.
                    if (!clientKeyShareExtension.List.Any(entry => entry.Equals(serverShareGroup)))
                    {
                        return Tls13Error.CreateIllegalParameterAlert($"{nameof(ClientWaitForServerHelloState)}/{nameof(checkServerKeyShare)} - " +
                            "KeyShare extension - unexpected KeyShareEntry. KeyShareClientHello extension does not allow server entry.");
                    }

                    // Without an earlier HelloRetryRequest, membership in the supported list is
                    // enough.
                    if (helloRetryMessage == null)
                    {
                        return Unit.Default;
                    }

                    // After a retry, the ServerHello group must equal the group the
                    // HelloRetryRequest selected. For example, if the retry selected secp256r1 and
                    // the ServerHello uses x25519, illegal_parameter is returned.
                    return parseHelloRetryKeyShare(helloRetryMessage).Bind(
                        helloRetryServerShare =>
                        {
                            return serverShareGroup == helloRetryServerShare.SelectedGroup
                                ? (Tls13Result<Unit>)Unit.Default
                                : Tls13Error.CreateIllegalParameterAlert($"{nameof(ClientWaitForServerHelloState)}/{nameof(checkServerKeyShare)} - " +
                                    "KeyShare extension - KeyShareHelloRetryRequest.SelectedGroup != " +
                                    "KeyShareServerHello.ServerShare.Group.");
                        });
                },
                () => helloRetryMessage == null 
                    ? (Tls13Result<Unit>)Unit.Default
                    : Tls13Error.CreateIllegalParameterAlert($"{nameof(ClientWaitForServerHelloState)}/{nameof(checkServerKeyShare)} - " +
                        "KeyShare extension - KeyShareHelloRetryRequest.SelectedGroup != " +
                        "KeyShareServerHello.ServerShare.Group."));
        }

        /// <summary>
        /// Generates the handshake secrets.
        /// </summary>
        /// <param name="earlySecret">The early secret.</param>
        /// <param name="keyServerShareData">The key server share data.</param>
        /// <param name="selectedCipherSuite">The selected cipher suite.</param>
        private Tls13Result<KeyScheduleResultBase> generateHandshakeSecrets(KeyScheduleResultBase earlySecret, Optional<KeyShareServerHelloExtension> keyServerShareData, StandardCipherSuite selectedCipherSuite)
        {
            // The start pseudo-message holds the client key pairs generated for each offered
            // group, including any pair added on retry.
            var clientStartMessage = GetHandshakeMessage<ClientHandshakeStartPseudoMessage>().UnsafeGetValue();
            try
            {
                // Both values stay empty when the server sent no key share, as in a PSK-only
                // exchange, and they are passed to the key schedule that way.
                NamedGroup? selectedNamedGroup = default;
                Optional<PrivatePublicKeyPair> privatePublicKeyPair = Optional<PrivatePublicKeyPair>.None;
                keyServerShareData.Match(keyShareServerHello =>
                {
                    var serverShare = keyShareServerHello.ServerShare;
                    selectedNamedGroup = serverShare.Group;
                    var keys = clientStartMessage.GetKeysForNamedGroup(selectedNamedGroup.Value);
                    var spkpk = keys.PrivatePublicKeyPair;
                    // The client's private key is paired with the server's public KeyExchange
                    // bytes, so the key schedule receives both halves of the key agreement in one
                    // object.
                    privatePublicKeyPair = new PrivatePublicKeyPair(spkpk.AsymmetricKeyAlgorithmId, spkpk.PrivateKey, serverShare.KeyExchange);
                }, () => { });

                var handshakeSecrets = _keyScheduleService.GenerateHandshakeSecrets(earlySecret, HashService.UnsafeGetValue(), privatePublicKeyPair, selectedNamedGroup, selectedCipherSuite);

                // The handshake secrets replace the early secret stored by ensureEarlySecret.
                LastTlsSecrets = handshakeSecrets.Some();

                return handshakeSecrets.ToTls13Result();
            }
            finally
            {
                // The client keys are destroyed whether generation succeeds or throws. This method
                // can therefore run only once per start message, and only after all key share
                // checks.
                clientStartMessage.DestroyKeys();
            }
        }

        /// <summary>
        /// Takes the early secret from the PSK ticket's stored key schedule result when a ticket is
        /// present. Otherwise it generates one from keying material whose length equals the hash
        /// size, for example 48 bytes for SHA-384. HashService must already be stored.
        /// </summary>
        private Tls13Result<KeyScheduleResultBase> ensureEarlySecret(ServerKeyShareData serverKeyShareData)
        {
            var hashService = HashService.UnsafeGetValue();
            var earlySecret = serverKeyShareData.PskFullTicket.Match(
                ticket => ticket.KeyScheduleResult,
                () => _keyScheduleService.GenerateClientEarlyTrafficSecret(
                    EndPointRole,
                    // NOTE: always starting with an all-zero value.
                    inputKeyingMaterial: new InputKeyingMaterial(new byte[hashService.HashSizeInBytes]),
                    hashService: hashService));
            // The early secret is stored in LastTlsSecrets and returned from there, and
            // generateHandshakeSecrets later overwrites it.
            LastTlsSecrets = earlySecret.Some();

            return LastTlsSecrets.UnsafeGetValue().ToTls13Result();
        }
    }
}
