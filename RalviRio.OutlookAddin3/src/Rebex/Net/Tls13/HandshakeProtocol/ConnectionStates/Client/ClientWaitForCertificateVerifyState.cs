/*
 * Client handshake state that handles the server's CertificateVerify message and authenticates the
 * server. It checks the signature scheme against the scheme list offered in the latest ClientHello
 * and against what TLS 1.3 allows. Then it builds a chain from the stored Certificate message and
 * checks that the scheme fits the chain. It verifies the chain for the requested server name and
 * checks the signature against the current transcript hash. Only after those checks does it store
 * the message and move to ClientWaitForFinished, handing the verified chain to the transition
 * result.
 */
using System;
using System.Linq;
using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.HandshakeProtocol.Processors;
using Rebex.Net.Tls13.PseudoRandomComputation;
using Rebex.Net.Tls13.QuerySet;
using Rebex.Net.Tls13.Utils;
using Rebex.Security.Certificates;
using Rebex.Utils;
using Rebex.Utils.Functional;


namespace Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates.Client
{
    internal class ClientWaitForCertificateVerifyState : HandshakeConnectionStateBase
    {
        /// <summary>
        /// Certificate service given at construction; the constructor rejects null, so it is always
        /// set.
        /// </summary>
        private readonly ICertificateService _certificateService;

        public ClientWaitForCertificateVerifyState(
            IHandshakeConnectionStateFactory handshakeConnectionStateFactory,
            HandshakeConnectionStateBase previousState,
            IHandshakeMessageSerializer handshakeSerializer,
            ICertificateService certificateService)
            : base(handshakeConnectionStateFactory, handshakeSerializer, previousState, HandshakeState.ClientWaitForCertificateVerify)
        {
            if (certificateService == null)
                throw new ArgumentNullException("certificateService");
            _certificateService = certificateService;
        }

        /// <summary>
        /// parseCertificate runs before StoreMessage, so the transcript hash used for the signature
        /// is read before this CertificateVerify is stored. TLS 1.3 signs the transcript up to the
        /// Certificate message. The chain from parsing is passed on with the ClientWaitForFinished
        /// state.
        /// </summary>
        protected override Tls13Result<HandshakeTransitionResult> DoHandleMessage(CertificateVerifyMessage message)
        {
            return
                parseCertificate(message)
                .SelectMany(
                    certificate => StoreMessage(message),
                    (certificate, storeMessageResult) => new { certificate, storeMessageResult })
                .Select(
                    a => new {a, waitFinishedState = this.HandshakeConnectionStateFactory.CreateState(this, HandshakeState.ClientWaitForFinished)})
                .Select(a => new HandshakeTransitionResult(a.waitFinishedState, a.a.certificate));
        }

        /// <summary>
        /// The steps run in a fixed order, and the first failure returns its alert. That order is
        /// scheme offered by the client, scheme allowed by TLS 1.3, chain built, scheme matching
        /// the key, chain accepted, and signature valid. On success the result is the chain.
        /// </summary>
        private Tls13Result<CertificateChain> parseCertificate(CertificateVerifyMessage certificateVerifyMessage)
        {
            // retrieve settings from ClientHandshakeStart message
            ClientHandshakeStartPseudoMessage clientStart = GetHandshakeMessage<ClientHandshakeStartPseudoMessage>().UnsafeGetValue();
            // Last picks the most recent ClientHello when more than one is stored, so the offered
            // schemes are those of the final hello.
            ClientHelloMessage clientHelloMessage = GetHandshakeMessages<ClientHelloMessage>().Last();
            CertificateMessage certificateMessage = GetHandshakeMessage<CertificateMessage>().UnsafeGetValue();

            HandshakeSettings clientSettings = clientStart.HandshakeSettings;

            ICertificateService certificateService = SelectCertificateService(_certificateService);

            SignatureScheme selectedSignatureScheme = certificateVerifyMessage.Algorithm;

            // Single requires exactly one SignatureAlgorithms extension in that ClientHello and
            // throws otherwise. All returns true when no offered scheme equals the selected one,
            // including when the list is empty, which yields illegal_parameter.
            if (clientHelloMessage.GetExtensions(ExtensionType.SignatureAlgorithms).Single().AsTypedExtension<SignatureSchemeListExtension>().SupportedSignatureAlgorithms.All(scheme => scheme != selectedSignatureScheme))
                return Tls13Error.CreateIllegalParameterAlert("ClientWaitForCertificateVerifyState/parseCertificate  - CertificateVerify signature uses signature algorithm which is not allowed by the ClientHello-SignatureAlgorithms extension.");

            if (!certificateService.IsValidCertificateVerifySignatureScheme(selectedSignatureScheme))
                return Tls13Error.CreateIllegalParameterAlert("ClientWaitForCertificateVerifyState/parseCertificate  - CertificateVerify signature uses signature algorithm which is not allowed by TLS 1.3 protocol.");

            // The chain is built from the certificate list of the stored Certificate message, not
            // from the CertificateVerify message.
            Optional<CertificateChain> chainResult = _certificateService.GetCertificateChain(certificateMessage.CertificateList);
            if (chainResult.IsNone)
                return Tls13Error.CreateDecodeErrorAlert("ClientWaitForCertificateVerifyState/parseCertificate  - Cannot build valid certificate chain.");
            CertificateChain chain = chainResult.UnsafeGetValue();

            if (!certificateService.IsSignatureSchemeMatchingCertificate(chain, selectedSignatureScheme))
                return Tls13Error.CreateIllegalParameterAlert("ClientWaitForCertificateVerifyState/parseCertificate  - CertificateVerify signature uses signature algorithm which is not compatible with the provided certificate's public key.");

            // Chain verification uses the server name from the client's handshake settings. The
            // transcript hash is taken only after that verification succeeds.
            return
                verifyCertificate(certificateService, chain, clientSettings.ServerName)
                .Select(certificateVerifyResult => new { certificateVerifyResult, transcriptHash = HashService.UnsafeGetValue().CurrentHash })
                .SelectMany(
                    a => validateSignature(chain, certificateVerifyMessage, (ArrayView<byte>)a.transcriptHash),
                    (a, validateSignatureResult) => chain);
        }

        /// <summary>
        /// Only TlsCertificateAcceptance.Accept passes. Any other verdict becomes a fatal alert
        /// whose description is mapped from that verdict.
        /// </summary>
        private Tls13Result<Unit> verifyCertificate(ICertificateService verifier, CertificateChain chain, ServerName serverName)
        {
            // The leaf may be null here, so the subject is logged only when a leaf exists.
            if (chain.LeafCertificate == null)
            {
                Log.Write(LogLevel.Debug, "TLS", "Verifying server certificate.");
            }
            else
            {
                Log.WriteFormat(LogLevel.Debug, "TLS", "Verifying server certificate ('{0}').", chain.LeafCertificate.GetSubjectName());
            }

            TlsCertificateAcceptance verifyResult = verifier.VerifyCertificate(chain, serverName);

            Log.WriteFormat(LogLevel.Debug, "TLS", "Certificate verification result: {0}.", verifyResult);

            if (verifyResult == TlsCertificateAcceptance.Accept)
                return Unit.Default;

            return Tls13Error.CreateFatalAlert(verifyResult.ToAlertDescription());
        }

        /// <summary>
        /// The signature is checked with the leaf certificate's key, the algorithm named in the
        /// message, and the supplied transcript hash. A mismatch yields decrypt_error, the TLS 1.3
        /// alert for a bad signature.
        /// </summary>
        private Tls13Result<Unit> validateSignature(CertificateChain chain, CertificateVerifyMessage certificateVerifyMessage, ArrayView<byte> transcriptHash)
        {
            // verify the signature:
            Log.Write(LogLevel.Debug, "TLS", "Verifying server key exchange signature.");
            if (_certificateService.VerifySignature(chain.LeafCertificate, certificateVerifyMessage.Signature, certificateVerifyMessage.Algorithm, transcriptHash, EndPointRole.Client))
            {
                return Unit.Default;
            }

            return Tls13Error.CreateDecryptErrorAlert();
        }
    }
}
