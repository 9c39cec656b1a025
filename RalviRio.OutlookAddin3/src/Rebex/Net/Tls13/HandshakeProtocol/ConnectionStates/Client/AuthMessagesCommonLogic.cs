/*
 * Checks a server's CertificateRequest on the client side and builds the client's reply: a
 * Certificate message, then optionally a CertificateVerify, then a Finished message.
 * CreateCertificateResponse picks a client chain that matches the requested authorities and adds a
 * Certificate pair to the caller's list. It then serializes and stores that message through the
 * connection state, and signs the current transcript hash when a chain was found. CreateFinished
 * derives verify data from the client secret and the current transcript hash and appends the
 * Finished pair. The list passed in is changed in place and also returned, and each LINQ chain
 * stops at the first failed Tls13Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Net.Tls13.CryptoServices.MessageIntegrity;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.PseudoRandomComputation;
using Rebex.Net.Tls13.HandshakeProtocol.Messages.Extensions.Queries;
using Rebex.Net.Tls13.Utils;
using Rebex.Security.Certificates;
using Rebex.Utils;
using Rebex.Utils.Functional;
using Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates.Client.HandshakeEstablished;
using Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates.Client.SendServerFinished;

namespace Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates.Client
{
    /// <summary>
    /// Common logic for client side handling of <see cref="CertificateRequestMessage"/>
    /// </summary>
    internal static class AuthMessagesCommonLogic
    {
        /// <summary>
        /// Is the <see cref="CertificateAuthoritiesExtension"/> with authority, empty or does It not exist at all?
        /// </summary>
        /// <param name="message">Certificate request message</param>
        public static Tls13Result<Unit> CheckCertificateAuthorities(
            CertificateRequestMessage message)
        {
            // Zero or one CertificateAuthorities extension passes, so a missing extension is
            // allowed. Two copies give an illegal_parameter alert. TryGetClientCertificate relies
            // on this check because its SingleOrDefault throws on duplicates.
            if (message
                    .GetExtensions(ExtensionType.CertificateAuthorities)
                    .Count() > 1)
            {
                return Tls13Error.CreateIllegalParameterAlert("AuthMessagesCommonLogic/checkCertificateAuthorities - CertificateAuthorities extension - invalid number of extensions (expected 0 or 1).");
            }
            return Unit.Default;
        }


        /// <summary>
        /// Does the <see cref="SignatureSchemeListExtension"/> exists?
        /// </summary>
        public static Tls13Result<Unit> CheckSignatureAlgorithmsExtension(
            CertificateRequestMessage message)
        {
            // Exactly one SignatureAlgorithms extension is required, so zero or two both fail.
            // createCertificateVerifyResponse calls Single() on this extension and depends on this
            // check having passed.
            if (message
                    .GetExtensions(ExtensionType.SignatureAlgorithms)
                    .Count() != 1)
            {
                return Tls13Error.CreateIllegalParameterAlert("AuthMessagesCommonLogic/checkSignatureAlgorithmsExtension - Required one SignatureAlgorithms extension.");
            }
            return Unit.Default;
        }


        /// <summary>
        /// Is request context empty?
        /// </summary>
        public static Tls13Result<Unit> CheckIsEmptyCertificateRequestContext(
            CertificateRequestMessage message)
        {
            // In TLS 1.3 a CertificateRequest sent during the main handshake carries a zero-length
            // context. Any byte in it is rejected here.
            if (message.RequestContext.Count > 0)
            {
                return Tls13Error.CreateIllegalParameterAlert("AuthMessagesCommonLogic/CheckIsEmptyCertificateRequestContext - Certificate request context should have zero length.");
            }
            return Unit.Default;
        }

        /// <summary>
        /// Is request context NOT empty?
        /// </summary>
        public static Tls13Result<Unit> CheckIsNonEmptyCertificateRequestContext(
            CertificateRequestMessage message)
        {
            // This is the counterpart of the empty-context check, for requests that must carry a
            // context. A zero-length context gives an illegal_parameter alert.
            if (message.RequestContext.Count == 0)
            {
                return Tls13Error.CreateIllegalParameterAlert("AuthMessagesCommonLogic/CheckIsNonEmptyCertificateRequestContext - Certificate request context cannot be empty.");
            }
            return Unit.Default;
        }


        /// <summary>
        /// Create certficiate response message (if possible).
        /// </summary>
        /// <remarks>
        /// CertificateRequest message is optional.
        /// </remarks>
        public static Tls13Result<List<HandshakeMessageKeyScheduleResultPair>> CreateCertificateResponse(
            Optional<CertificateRequestMessage> certificateRequestMessage,
            KeyScheduleResultBase keyScheduleResult,
            List<HandshakeMessageKeyScheduleResultPair> messages,
            ICertificateService certificateService,
            IHashService hashService,
            HandshakeConnectionStateBase state)
        {
            // If no CertificateRequest
            if (certificateRequestMessage.IsNone)
            {
                // Without a request the client sends neither Certificate nor CertificateVerify, so
                // the list comes back unchanged.
                return messages;
            }
            // IsNone was ruled out just above, so a value is present here.
            var certificateRequest = certificateRequestMessage.UnsafeGetValue();

            // | Certificate*       | Shared Key Derivation (-> Handshake Secret)
            // | CertificateVerify* | Transcript Hashing
            var clientCertificate = TryGetClientCertificate(certificateService, certificateRequest);
            // When no chain matches, an empty certificate list is still sent as the answer to the
            // request. CertificateVerify is then skipped further down.
            var certificates = clientCertificate.Match(
                chain => certificateService.CreateCertificateList(chain, ChainExportMode.CurrentChain),
                () => ArrayView<CertificateEntry>.Empty);

            // The request context is echoed unchanged, so the reply carries the same context bytes
            // as the request it answers.
            var certificateMessage = new CertificateMessage(
                certificateRequest.RequestContext,
                certificates);
            // The Certificate message is paired with the same key schedule result that the caller
            // passed in.
            messages.Add(new HandshakeMessageKeyScheduleResultPair(certificateMessage, keyScheduleResult));

            // Steps run in order: serialize, store, transcript hashing, then CertificateVerify.
            // The result is the list returned by createCertificateVerifyResponse, which is the
            // same list object that was passed in.
            return from serializedCertificateMessage in state.SerializeMessage(certificateMessage)
                   from storeCertificateMessage in state.StoreMessage(serializedCertificateMessage)
                   from messagesHashedResult in ensureMessagesInTranscriptHash(hashService, certificateRequest, certificateMessage)
                   from createCertificateVerifyResult in createCertificateVerifyResponse(
                       messages,
                       certificateRequest,
                       certificateService,
                       clientCertificate,
                       keyScheduleResult,
                       hashService,
                       state)
                   select createCertificateVerifyResult;
        }

        /// <summary>
        /// Gets the client certificate corresponding to those issuers indicated by the server (<see cref="CertificateRequestMessage"/>.
        /// </summary>
        public static Optional<CertificateChain> TryGetClientCertificate(
            ICertificateService certificateService,
            CertificateRequestMessage certificateRequest)
        {
            // A missing extension yields null through the ?. operator and becomes an empty
            // authorities list. Two extensions would make SingleOrDefault throw.
            var authoritiesExtension = certificateRequest
                .GetExtensions(ExtensionType.CertificateAuthorities)
                .SingleOrDefault()?
                .AsTypedExtension<CertificateAuthoritiesExtension>();
            var authorities = authoritiesExtension == null
                ? ArrayView<DistinguishedName>.Empty
                : authoritiesExtension.Authorities;
            // The chosen chain, or None, is looked up for the Client role using the authorities
            // the server listed.
            return certificateService.GetEndpointCertificate(authorities, EndPointRole.Client);
        }

        private static Tls13Result<Unit> ensureMessagesInTranscriptHash(
            IHashService hashService,
            CertificateRequestMessage certificateRequest,
            CertificateMessage certificateMessage)
        {
            // Hashing happens here only for post-handshake requests. The request is hashed before
            // the Certificate, matching their order in the transcript, so the later CurrentHash
            // covers both.
            if (certificateRequest.IsPostHandshakeMessage())
            {
                hashService.HashData(certificateRequest.TranscriptRawData);
                hashService.HashData(certificateMessage.TranscriptRawData);
            }
            return Unit.Default;
        }

        /// <summary>
        /// Create finished message response.
        /// </summary>
        public static Tls13Result<List<HandshakeMessageKeyScheduleResultPair>> CreateFinished(
            List<HandshakeMessageKeyScheduleResultPair> messages,
            IClientVerifyFinishedDataService clientVerifyFinishedDataService,
            KeyScheduleResultBase keyScheduleResult,
            bool enableDisposingOfTheLastSecret,
            IHashService hashService,
            HandshakeConnectionStateBase state)
        {
            // The let clause runs for its side effect: createFinishedMessageKeySchedulePair
            // appends the Finished pair to messages. The same list is then returned, or the error
            // from buildFinishedMessage if that failed.
            return from finishedMessage in buildFinishedMessage(
                       keyScheduleResult.Secrets,
                       clientVerifyFinishedDataService,
                       hashService,
                       state)
                   let clientFinishedPair = createFinishedMessageKeySchedulePair(finishedMessage, keyScheduleResult, messages, enableDisposingOfTheLastSecret)
                   select messages;
        }

        /// <summary>
        /// Runs after the Certificate message was hashed, so the signature below covers it.
        /// </summary>
        private static Tls13Result<List<HandshakeMessageKeyScheduleResultPair>> createCertificateVerifyResponse(
            List<HandshakeMessageKeyScheduleResultPair> messages,
            CertificateRequestMessage certificateRequestMessage,
            ICertificateService certificateService,
            Optional<CertificateChain> clientCertificate,
            Optional<KeyScheduleResultBase> tlsSecrets,
            IHashService hashService,
            HandshakeConnectionStateBase connectionState)
        {
            // Empty - client doesn't have cert corresponding issuer specified in request
            if (clientCertificate.IsNone)
            {
                // No chain means only the empty Certificate message was added, and no
                // CertificateVerify follows.
                return messages;
            }

            // | Certificate*       | Shared Key Derivation (-> Handshake Secret)
            // | CertificateVerify* | Transcript Hashing
            var supportedSigantureAlgorithmsExtension = certificateRequestMessage
                .GetExtensions(ExtensionType.SignatureAlgorithms)
                .Single()
                .AsTypedExtension<SignatureSchemeListExtension>();
            // The client's own allowed schemes come from the ClientHandshakeStartPseudoMessage
            // kept in the connection state. That message is expected to be present at this point.
            var clientSupportedSignatureSchemes = connectionState
                .GetHandshakeMessage<ClientHandshakeStartPseudoMessage>().UnsafeGetValue()
                .HandshakeSettings.SignatureAlgorithms;

            // LINQ Intersect keeps the server's order and drops duplicates. For example, server
            // [A, B, C] and client [C, A] give [A, C].
            var availableSigantureAlgorithms = supportedSigantureAlgorithmsExtension
                .SupportedSignatureAlgorithms
                .Intersect(clientSupportedSignatureSchemes);
            // The leaf certificate signs hashService.CurrentHash. For a post-handshake request
            // that hash includes the request and Certificate hashed above.
            var algorithmPair = certificateService.SignTranscriptHash(
                clientCertificate.UnsafeGetValue().LeafCertificate,
                availableSigantureAlgorithms,
                hashService.CurrentHash,
                connectionState.EndPointRole);
            // The message records which algorithm was used next to the signature bytes, so the
            // server can check the signature with that algorithm.
            var certificateVerifyMessage = new CertificateVerifyMessage(
                algorithmPair.SignatureAlgorithm,
                algorithmPair.Signature);
            // The pair uses the optional secrets passed in as tlsSecrets.
            messages.Add(new HandshakeMessageKeyScheduleResultPair(certificateVerifyMessage, tlsSecrets));

            // The CertificateVerify is serialized, stored, and then hashed for post-handshake
            // requests, so a later Finished covers it.
            return from serializedCertificateVerifyMessage in connectionState.SerializeMessage(certificateVerifyMessage)
                   from savedCertificateVerifyMessage in connectionState.StoreMessage(serializedCertificateVerifyMessage)
                   from ensureCVHashedResult in ensureCVHashed(hashService, certificateRequestMessage, certificateVerifyMessage)
                   select messages;
        }

        private static Tls13Result<Unit> ensureCVHashed(
            IHashService hashService,
            CertificateRequestMessage certificateRequestMessage,
            CertificateVerifyMessage certificateVerifyMessage)
        {
            // This follows the same post-handshake rule as ensureMessagesInTranscriptHash, applied
            // to the CertificateVerify message.
            if (certificateRequestMessage.IsPostHandshakeMessage())
            {
                hashService.HashData(certificateVerifyMessage.TranscriptRawData);
            }
            return Unit.Default;
        }

        private static Tls13Result<FinishedMessage> buildFinishedMessage(
            KeyScheduleSecrets secrets,
            IClientVerifyFinishedDataService verifyFinishedService,
            IHashService hashService,
            HandshakeConnectionStateBase state)
        {
            // The hash is read before this Finished message is stored or hashed. The verify data
            // therefore covers the transcript up to the preceding message only.
            var hash = hashService.CurrentHash;
            // The verify data comes from the client traffic secret, the current hash and the hash
            // algorithm id.
            var verificationData = verifyFinishedService.CalculateClientVerifyData(
                secrets.ClientSecret,
                hash,
                hashService.HashingAlgorithmId);
            // This message carries the client verify data computed above.
            var serverFinished = new FinishedMessage(verificationData);
            return from serializedFinished in state.SerializeMessage(serverFinished)
                   from storeFinished in state.StoreMessage(serverFinished)
                   select serverFinished;
        }

        private static HandshakeMessageKeyScheduleResultPair createFinishedMessageKeySchedulePair(
            FinishedMessage finishedMessage,
            KeyScheduleResultBase secrets,
            ICollection<HandshakeMessageKeyScheduleResultPair> messagesPairs,
            bool enableDisposingOfTheLastSecret)
        {
            // Of the pairs built in this code, only the Finished pair receives the
            // enableDisposingOfTheLastSecret flag.
            var pair = new HandshakeMessageKeyScheduleResultPair(
                finishedMessage,
                secrets,
                enableDisposingOfTheLastSecret);
            // The pair is added to the caller's collection, which is how CreateFinished's returned
            // list gains the Finished message.
            messagesPairs.Add(pair);
            return pair;
        }
    }
}
