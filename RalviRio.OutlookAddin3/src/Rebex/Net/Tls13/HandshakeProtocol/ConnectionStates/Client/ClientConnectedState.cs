/*
 * Handles the handshake messages a TLS 1.3 client receives after the connection is established:
 * NewSessionTicket, CertificateRequest for post-handshake authentication, and KeyUpdate. Each
 * handler chains its checks and actions with SelectMany on Tls13Result, so every step runs on the
 * previous step's success and an error ends the chain as the handler's result. Handlers store the
 * incoming message in the handshake history, and later lookups read that history: request-context
 * uniqueness, and the session data built for tickets from the stored ClientHello, ServerHello,
 * Certificate and CertificateRequest messages. KeyUpdate requests replace the application secrets
 * in LastTlsSecrets and pair the response with the keys that were replaced.
 */
using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Net.Tls13.CryptoServices.MessageIntegrity;
using Rebex.Net.Tls13.CryptoServices.PresharedKey;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.HandshakeProtocol.Processors;
using Rebex.Net.Tls13.Utils;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Utils;
using Rebex.Utils.Functional;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates.Client
{
    /// <summary>
    /// Every handler returns a HandshakeTransitionResult that points back to this same instance, so
    /// these messages never move the state machine to another state.
    /// </summary>
    internal class ClientConnectedState : HandshakeConnectionStateBase
    {
        private readonly ICertificateService _certificateService;

        private readonly IClientVerifyFinishedDataService _clientVerifyFinishedDataService;

        /// <summary>
        /// Memoized in the constructor, so session data is computed when the first ticket arrives
        /// and reused for every later ticket on the connection.
        /// </summary>
        private readonly Func<TlsOriginalSessionData> _createTlsSessionDataFunc;

        private readonly IHashServiceProvider _hashServiceProvider;

        private readonly IKeyScheduleService _keyScheduleService;

        private readonly IPskSessionTicketService _pskSessionTicketService;

        /// <summary>
        /// The factory, serializer and previous state go to the base class; only the services this
        /// state uses itself are null-checked here.
        /// </summary>
        public ClientConnectedState(IHandshakeConnectionStateFactory handshakeConnectionStateFactory, HandshakeConnectionStateBase previousState, IHandshakeMessageSerializer handshakeSerializer, IKeyScheduleService keyScheduleService, ICertificateService certificateService, IClientVerifyFinishedDataService clientVerifyFinishedDataService, IPskSessionTicketService pskSessionTicketService, IHashServiceProvider hashServiceProvider)
            : base(handshakeConnectionStateFactory, handshakeSerializer, previousState, HandshakeState.ClientConnected)
        {
            if (keyScheduleService == null)
            {
                throw new ArgumentNullException("keyScheduleService");
            }

            if (certificateService == null)
            {
                throw new ArgumentNullException("certificateService");
            }

            if (clientVerifyFinishedDataService == null)
            {
                throw new ArgumentNullException("clientVerifyFinishedDataService");
            }

            if (pskSessionTicketService == null)
            {
                throw new ArgumentNullException("pskSessionTicketService");
            }

            if (hashServiceProvider == null)
            {
                throw new ArgumentNullException("hashServiceProvider");
            }

            _keyScheduleService = keyScheduleService;
            _certificateService = certificateService;
            _clientVerifyFinishedDataService = clientVerifyFinishedDataService;
            _pskSessionTicketService = pskSessionTicketService;
            _hashServiceProvider = hashServiceProvider;
            _createTlsSessionDataFunc = createTlsSessionData;
            // Memoize wraps the delegate assigned just above, so the assignment must come first.
            _createTlsSessionDataFunc = _createTlsSessionDataFunc.Memoize();
        }

        protected override Tls13Result<HandshakeTransitionResult> DoHandleMessage(NewSessionTicketMessage message)
        {
            // The ticket is built only after the message is stored; the result carries the new PSK
            // ticket while staying in this state.
            return StoreMessage(message)
                .SelectMany(storeKeyUpdateResult => createPskSessionTicket(message), (storeKeyUpdateResult, pskSessionTicket) => new HandshakeTransitionResult(this, pskSessionTicket));
        }

        protected override Tls13Result<HandshakeTransitionResult> DoHandleMessage(CertificateRequestMessage message)
        {
            // A clone lets the post-handshake authentication transcript start from the current
            // handshake hash without advancing the shared HashService; the clone is disposed when
            // the block ends.
            using (var postHandshakeAuthHashService = HashService.UnsafeGetValue().Clone())
            {
                // Uniqueness is checked before StoreMessage because the check scans stored
                // CertificateRequest messages, so storing first would make the message match
                // itself. CreateCertificateResponse and CreateFinished append to the shared
                // messages list, and its contents become the outgoing messages in order.
                return checkPostHandshakeAuthAllowed().SelectMany(postHandshakeAuthAllowedResult => AuthMessagesCommonLogic.CheckIsNonEmptyCertificateRequestContext(message), (postHandshakeAuthAllowedResult, checkNonEmptyContextResult) => new { postHandshakeAuthAllowedResult, checkNonEmptyContextResult })
                               .SelectMany(a => checkIsUniqueRequestContext(message), (a, checkUniqueEmptyContextResult) => new { a, checkUniqueEmptyContextResult })
                               .SelectMany(a => AuthMessagesCommonLogic.CheckSignatureAlgorithmsExtension(message), (a, checkSignatureAlgorithmsResult) => new { a, checkSignatureAlgorithmsResult })
                               .SelectMany(a => AuthMessagesCommonLogic.CheckCertificateAuthorities(message), (a, checkCertificateAuthoritiesResult) => new { a, checkCertificateAuthoritiesResult })
                               .SelectMany(a => this.StoreMessage(message), (a, storeMessageResult) => new { a, storeMessageResult })
                               .Select(a => new { a, certificateService = SelectCertificateService(_certificateService) })
                               .Select(a => new { a, messages = new List<HandshakeMessageKeyScheduleResultPair>() })
                               .Select(a => new { a, lastSecrets = this.LastTlsSecrets.UnsafeGetValue() })
                               .SelectMany(a => AuthMessagesCommonLogic.CreateCertificateResponse(message, a.lastSecrets, a.a.messages, a.a.a.certificateService, postHandshakeAuthHashService, this), (a, createCertificateResponseResult) => new { a, createCertificateResponseResult })
                               .SelectMany(a => AuthMessagesCommonLogic.CreateFinished(a.a.a.messages, _clientVerifyFinishedDataService, a.a.lastSecrets, false, postHandshakeAuthHashService, this), (a, createFinishedResult) => new HandshakeTransitionResult(this, a.a.a.messages.ToArray()));
            }
        }

        protected override Tls13Result<HandshakeTransitionResult> DoHandleMessage(KeyUpdateMessage message)
        {
            // AsEnumerable turns the optional response into zero or one outgoing message, so a
            // KeyUpdate without update_requested produces an empty response array.
            return checkKeyMessage(message)
                .SelectMany(checkKeyMessageResult => StoreMessage(message), (checkKeyMessageResult, storeKeyUpdateResult) => new { checkKeyMessageResult, storeKeyUpdateResult })
                .SelectMany(a => createResponseKeyUpdateIfRequired(message), (a, retKeyUpdateMessage) => new HandshakeTransitionResult(this, retKeyUpdateMessage.AsEnumerable().ToArray()));
        }

        private Tls13Result<PskSessionTicket> createPskSessionTicket(NewSessionTicketMessage message)
        {
            // Combines a snapshot of the ticket message, the current secrets and the shared
            // session data computed once.
            return _pskSessionTicketService
                .CreatePskSessionTicket(message.CreateSnapshot(), LastTlsSecrets.UnsafeGetValue(), _createTlsSessionDataFunc());
        }

        private TlsOriginalSessionData createTlsSessionData()
        {
            // On a resumed connection the server chain comes from the selected PSK ticket;
            // otherwise it is read from the first stored Certificate message. UnsafeGetValue
            // expects one of the two to be present.
            var serverCertificateChain = SelectedPskTicket
                                        .Select(ticketWithKeySchedule => ticketWithKeySchedule.SessionTicket.CertificatePair.ServerCertificate)
                                        .Join()
                                        .OrElse(() =>
                                        {
                                            var certificateMessage = GetHandshakeMessages<CertificateMessage>().First();
                                            return _certificateService.GetCertificateChain(certificateMessage.CertificateList);
                                        })
                                        .UnsafeGetValue();

            // After a HelloRetryRequest the client sends a second ClientHello, so the last one
            // holds the parameters actually negotiated.
            var lastClientHello = GetHandshakeMessages<ClientHelloMessage>().Last();
            var lastClientHelloServerNameExtension = lastClientHello.GetExtensions(ExtensionType.ServerName).SingleOrDefault();
            // Stays empty when the ClientHello carried no server_name extension.
            ArrayView<ServerName> serverNames = ArrayView<ServerName>.Empty;

            if (lastClientHelloServerNameExtension != null)
            {
                var serverNameExtension = lastClientHelloServerNameExtension.AsTypedExtension<SniExtension>();
                serverNames = serverNameExtension.HostNames;
            }

            // A HelloRetryRequest is also stored as a ServerHello, so it is excluded to get the
            // cipher suite of the real ServerHello, which selects the hash algorithm.
            var serverHello = GetHandshakeMessages<ServerHelloMessage>().SingleOrDefault(message => !message.IsHelloRetryRequestMessage);
            var hashingAlgorithmId = _hashServiceProvider.GetHashAlgorithmIdForCipherSuite((StandardCipherSuite) serverHello.CipherSuite);

            // When no CertificateRequest was stored the optional stays empty, and so does the
            // client certificate below.
            var certificateRequest = GetHandshakeMessage<CertificateRequestMessage>().Select(certificateRequest => new { certificateRequest, certificateService = SelectCertificateService(_certificateService) });
            var clientCertificate = certificateRequest.SelectMany(a => AuthMessagesCommonLogic.TryGetClientCertificate(a.certificateService, a.certificateRequest), (a, certificate) => certificate);

            var certificatePair = new ClientServerCertificatePair(clientCertificate, serverCertificateChain);
            return new TlsOriginalSessionData(TlsConnectionId, certificatePair, serverNames, hashingAlgorithmId);
        }

        private Tls13Result<Unit> checkIsUniqueRequestContext(CertificateRequestMessage message)
        {
            var currentRequestContext = message.RequestContext.AsArray();

            // Compares raw context bytes against every stored request; any earlier request with
            // the same bytes yields an illegal_parameter alert.
            if (GetHandshakeMessages<CertificateRequestMessage>().Any(request => ByteArrayHelper.Compare(request.RequestContext.AsArray(), currentRequestContext)))
            {
                return Tls13Error.CreateIllegalParameterAlert("ClientConnectedState/checkIsUniqueRequestContext - CertificateRequest -  request context is not unique in the scope of connection.");
            }

            return Unit.Default;
        }

        private Tls13Result<Unit> checkPostHandshakeAuthAllowed()
        {
            // Post-handshake authentication is permitted only if the last ClientHello offered
            // post_handshake_auth; otherwise a CertificateRequest here is answered with an
            // unexpected_message alert.
            if (!GetHandshakeMessages<ClientHelloMessage>()
                    .Last()
                    .HasExtension(ExtensionType.PostHandshakeAuth))
            {
                return Tls13Error.CreateUnexpectedMessageAlert("ClientConnectedState/checkPostHandshakeAuthAllowed - Post-Handshake Authentication is not allowed. ClientHello does not contain post_handshake_auth extension.");
            }

            return Unit.Default;
        }

        private Tls13Result<Optional<HandshakeMessageKeyScheduleResultPair>> createResponseKeyUpdateIfRequired(KeyUpdateMessage message)
        {
            // Only update_requested demands a reply; the reply itself uses update_not_requested,
            // so the peer does not answer it in turn.
            if (message.RequestUpdate != KeyUpdateRequest.UpdateRequested)
            {
                return Optional<HandshakeMessageKeyScheduleResultPair>.None;
            }

            return createKeyUpdatePair()
                .Select(Optional.Some);
        }

        private Tls13Result<HandshakeMessageKeyScheduleResultPair> createKeyUpdatePair()
        {
            // New application secrets are derived before the response is serialized and stored,
            // and the response is paired with the replaced keys, marked disposable, rather than
            // the new ones.
            return regenerateApplicationKeys()
                .Select(oldKeys => new { oldKeys, keyUpdateResponse = new KeyUpdateMessage(KeyUpdateRequest.UpdateNotRequested) })
                .SelectMany(a => SerializeMessage(a.keyUpdateResponse), (a, serializedKeyUpdate) => new { a, serializedKeyUpdate })
                .SelectMany(a => StoreMessage(a.serializedKeyUpdate), (a, storedKeyUpdate) => new HandshakeMessageKeyScheduleResultPair(a.a.keyUpdateResponse, a.a.oldKeys.EnableDispose(), true));
        }

        private Tls13Result<KeyScheduleResultBase> regenerateApplicationKeys()
        {
            // Removing the application secrets first returns the keys being replaced;
            // UnsafeGetValue expects that application secrets existed.
            Optional<KeyScheduleResultBase> oldTlsKeys = RemoveTlsSecrets(KeyScheduleType.Application);

            // Derives the next generation of application secrets from the current LastTlsSecrets
            // and stores it in their place.
            LastTlsSecrets = LastTlsSecrets.Select(currentTlsSecrets => _keyScheduleService.RegenerateApplicationSecrets(currentTlsSecrets));

            return oldTlsKeys.UnsafeGetValue();
        }

        private static Tls13Result<Unit> checkKeyMessage(KeyUpdateMessage message)
        {
            // Accepts every KeyUpdate message without inspecting it.
            return Unit.Default;
        }
    }
}
