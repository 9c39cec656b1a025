/*
 * Combines a TLS 1.3 ClientHello with one built by the legacy TLS handshake code, so a single
 * hello can offer TLS 1.3 and older versions together. ApplyLegacyParameters builds the legacy
 * hello from the same TlsParameters and passes it to MergeWith. MergeWith takes the random,
 * session id, cipher suites and extensions from both sides and returns a new message. Helpers add
 * an ALPN extension from the parameters and parse a legacy hello from raw bytes.
 */
using System;
using System.Linq;
using Rebex.Net.Tls13.AlertProtocol;
using Rebex.Net.Tls13.CipherSuites;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.Compatibility.Handshake
{
    internal static class ClientHelloMessageExtensions
    {
        public static ClientHelloMessage MergeWith(this ClientHelloMessage tls13ClientHello, ClientHello tls12ClientHello)
        {
            if (tls13ClientHello == null)
            {
                throw new ArgumentNullException(nameof(tls13ClientHello));
            }
            if (tls12ClientHello == null)
            {
                throw new ArgumentNullException(nameof(tls12ClientHello));
            }

            // The legacy random and session id are used unless they are empty; in that case the
            // TLS 1.3 hello's values are kept.
            ArrayView<byte> random = tls12ClientHello.Random.Slice().IsEmpty ? tls13ClientHello.Random : tls12ClientHello.Random;
            ArrayView<byte> sessionId = tls12ClientHello.SessionId.Slice().IsEmpty ? tls13ClientHello.LegacySessionId : tls12ClientHello.SessionId;
            // Legacy suites come first, then the TLS 1.3 suites, each group in its original order;
            // duplicates are not removed here.
            ushort[] cipherSuitesArray = tls12ClientHello.GetSuites().Values
                .Select(cipherSuite => (ushort)cipherSuite).ToArray()
                .Concat(tls13ClientHello.CipherSuite).ToArray();

            // construct lists of extensions
            ArrayView<Extension> tls13Extensions = tls13ClientHello.Extensions;
            // The legacy hello's extensions are converted to TLS 1.3 form so they can be compared
            // and merged with the TLS 1.3 list.
            Extension[] tls12Extensions = ClientHelloExtensions.GetExtensionsInTls13Format(tls12ClientHello).ToArray();
            // From the legacy hello, only extensions of unrecognized types are carried over.
            // Recognized types come from the TLS 1.3 hello, except supported groups, which are
            // merged separately below.
            Extension[] tls12RawExtensions = tls12Extensions.Where(extension => !extension.IsKnownExtensionType).ToArray();

            // merge supported groups
            tls13Extensions = mergeSupportedGroups(tls12Extensions, tls13Extensions);
            // merge into some extensions list
            tls13Extensions = ArrayViewExtensions.Merge(tls12RawExtensions.Slice(), tls13Extensions);

            // The legacy version field is fixed to TLS 1.2. The compression methods and the
            // truncated pre-shared key extension are taken unchanged from the TLS 1.3 hello.
            return new ClientHelloMessage(
                ProtocolVersion.TLS1_2,
                random,
                sessionId,
                cipherSuitesArray,
                tls13ClientHello.LegacyCompressionMethods,
                tls13Extensions,
                tls13ClientHello.TruncatedPresharedKeyExtension
            );
        }

        /// <summary>
        /// Adds to the TLS 1.3 supported_groups extension any group that only the legacy hello
        /// offers. The TLS 1.3 list comes back unchanged when the legacy list is empty, has no
        /// supported_groups extension, or offers no new groups.
        /// </summary>
        private static ArrayView<Extension> mergeSupportedGroups(ArrayView<Extension> tls12Extensions, ArrayView<Extension> tls13Extensions)
        {
            if (tls12Extensions.IsEmpty)
            {
                return tls13Extensions;
            }

            // Single expects the TLS 1.3 list to hold exactly one supported_groups extension. The
            // empty-list check above runs first.
            Extension tls13Extension = tls13Extensions.Single(extension => extension.ExtensionType == ExtensionType.SupportedGroups);
            var tls13Group = tls13Extension.AsTypedExtension<NamedGroupExtension>();
            Extension tls12Extension = tls12Extensions.SingleOrDefault(extension => extension.ExtensionType == ExtensionType.SupportedGroups);
            if (tls12Extension == null)
            {
                return tls13Extensions;
            }

            var tls12Group = tls12Extension.AsTypedExtension<NamedGroupExtension>();
            // Except yields the legacy groups that are absent from the TLS 1.3 list. If TLS 1.3
            // offers x25519 and secp256r1 and the legacy hello offers secp256r1 and secp384r1, the
            // delta is secp384r1 alone.
            NamedGroup[] deltaGroups = tls12Group.List.Except(tls13Group.List).ToArray();
            if (!deltaGroups.Any())
            {
                return tls13Extensions;
            }

            var mergedGroups = new NamedGroupExtension(tls13Group.List.Merge(deltaGroups));
            // The merged extension replaces the original at the same position, which keeps the
            // extension order of the TLS 1.3 hello.
            int index = Array.IndexOf(tls13Extensions.AsArray(), tls13Extension);
            tls13Extensions[index] = mergedGroups;
            return tls13Extensions;
        }

        public static ClientHelloMessage ApplyLegacyParameters(this ClientHelloMessage tls13ClientHello, TlsParameters parameters)
        {
            if (tls13ClientHello == null)
            {
                throw new ArgumentNullException(nameof(tls13ClientHello));
            }
            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            // When the configured versions share no flag with TlsVersion.Any, no legacy hello is
            // built and the TLS 1.3 hello is returned as is.
            if (!parameters.IsAllowedTlsVersion(TlsVersion.Any))
            {
                return tls13ClientHello;
            }

            ClientHello tlsClientHello = TlsHandshake.CreateClientHello(parameters, true, null, null, false, null);

            return tls13ClientHello.MergeWith(tlsClientHello);
        }

        /// <summary>
        /// Only an ALPN extension is produced, and it is appended to the caller's list.
        /// </summary>
        public static void GenerateTls13ExtensionsFromTlsParameters(TlsParameters tlsParameters,
            System.Collections.Generic.List<Extension> extensions)
        {
            // protocol_name_list
            tryAddAlpnExtension(tlsParameters, extensions);
        }

        private static void tryAddAlpnExtension(TlsParameters parameters, System.Collections.Generic.List<Extension> extensions)
        {
            string[] applicationLayerProtocols = parameters.GetApplicationLayerProtocols();
            // A null or empty protocol list adds nothing, so no ALPN extension is offered.
            if (applicationLayerProtocols == null || applicationLayerProtocols.Length == 0)
            {
                return;
            }

            var alpnExtension = new AppLayerProtocolNegotiationExtension(applicationLayerProtocols, HandshakeMessageType.ClientHello);
            extensions.Add(alpnExtension);
        }

        /// <summary>
        /// Parses a legacy ClientHello from raw bytes. An empty view is rejected with
        /// ArgumentException; otherwise the bytes are copied to a new array and parsed from offset
        /// 0 across their whole length.
        /// </summary>
        public static ClientHello CreateOldClientHelloFromRawData(ArrayView<byte> rawData)
        {
            if (rawData.IsEmpty)
            {
                throw new ArgumentException(nameof(rawData));
            }

            return new ClientHello(rawData.ToArray(), 0, rawData.Count);
        }
    }
}
