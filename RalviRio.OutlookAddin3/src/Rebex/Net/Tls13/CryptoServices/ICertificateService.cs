/*
 * Declares the certificate operations a TLS 1.3 handshake needs on either side. They turn a local
 * chain into entries to send, sign or verify a transcript hash for a given endpoint role, rebuild
 * and validate the peer's chain against a server name, and pick a local chain from the peer's
 * distinguished names.
 */
using System;
using System.Collections.Generic;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Security.Certificates;
using Rebex.Utils;

namespace Rebex.Net.Tls13.CryptoServices
{
    internal interface ICertificateService : IDisposable
    {
        ArrayView<CertificateEntry> CreateCertificateList(CertificateChain chain, ChainExportMode chainMode);

        /// <summary>
        /// Receives a set of acceptable schemes, not a single one, and returns the transcript hash
        /// paired with an algorithm.
        /// </summary>
        TranscriptHashSignatureAlgorithmPair SignTranscriptHash(Certificate cert,
                                                                IEnumerable<SignatureScheme> algorithm,
                                                                ArrayView<byte> transcriptHash,
                                                                EndPointRole role);

        /// <summary>
        /// Returns an Optional, so an empty result means no chain came out of the given entries.
        /// </summary>
        Optional<CertificateChain> GetCertificateChain(ArrayView<CertificateEntry> certificateList);

        bool VerifySignature(Certificate cert, ArrayView<byte> signature, SignatureScheme algorithm, ArrayView<byte> transcriptHash, EndPointRole role);

        CertificateChain GetEndpointCertificate(ArrayView<DistinguishedName> distinguishedNames, EndPointRole endPointRole);

        TlsCertificateAcceptance VerifyCertificate(CertificateChain certificateChain, ServerName serverName);

        bool IsValidCertificateVerifySignatureScheme(SignatureScheme signatureScheme);

        bool IsSignatureSchemeMatchingCertificate(CertificateChain chain, SignatureScheme signatureScheme);
    }
}
