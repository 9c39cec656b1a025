/*
 * Validates a ServerHello against the ClientHello the client sent, and builds the second
 * ClientHello that follows a HelloRetryRequest. The check methods each return a Tls13Result,
 * either success (often Unit) or an alert error, so a caller can chain them and stop at the first
 * failure. parseServerKeyShare works out the server's key share and the PSK it chose. The PSK is
 * looked up in the shared PskTickets list, which createHrrClientHelloMessage cuts down to tickets
 * whose hash matches the cipher suite. That filtered list is then used to build a new
 * pre_shared_key extension with recomputed binders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.CryptoServices.Extensions;
using Rebex.Net.Tls13.CryptoServices.PresharedKey;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.Parameters;
using Rebex.Net.Tls13.PseudoRandomComputation;
using Rebex.Net.Tls13.Utils;
using Rebex.Security.Cryptography;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates.Client
{
    internal partial class ClientWaitForServerHelloState : HandshakeConnectionStateBase
    {
        /// <summary>
        /// Returns the server's key share (if any) and the chosen PSK ticket (if any). Example: if
        /// a PSK is present and there is no KeyShare, the key share is None and only the PSK is
        /// used. If there is no PSK and no KeyShare, the count is 0, not 1, so an illegal-parameter
        /// alert is returned.
        /// </summary>
        private Tls13Result<ServerKeyShareData> parseServerKeyShare(ServerHelloMessage message, ClientHelloMessage clientHelloMessage)
        {
            var serverKeyShareExtensions = message.GetExtensions(ExtensionType.KeyShare);
            var serverPreshaedKeyExtensions = message.GetExtensions(ExtensionType.PreSharedKey);
            var hasPresharedKeyExtension = serverPreshaedKeyExtensions.Any();
            
            // The server may answer with a PSK only if the ClientHello carried a complete
            // pre_shared_key extension; otherwise this is an unsupported-extension alert.
            if (!clientHelloMessage.HasCompletePresharedKeyExtension && hasPresharedKeyExtension)
                return Tls13Error.CreateUnsupportedExtensionAlert(
                    "ClientWaitForServerHelloState/parseServerKeyShare - PresharedKey extension is not allowed in ServerHello message.");

            var pskFullTicket = Optional<PskTicketWithKeySchedule>.None;
            if (hasPresharedKeyExtension)
            {
                if (serverPreshaedKeyExtensions.Count() != 1)
                    return  Tls13Error.CreateIllegalParameterAlert(
                           "ClientWaitForServerHelloState/parseServerKeyShare - PresharedKey extension - invalid number of extensions (expected 1).");

                var serverPresharedKeyExtension = serverPreshaedKeyExtensions.First().AsTypedExtension<PresharedKeyExtension>();
                var selectedIdentity = serverPresharedKeyExtension.SelectedIdentity;
                // SelectedIdentity is an index into the tickets the client offered. With 2
                // tickets, only 0 and 1 pass this check.
                if (selectedIdentity >= PskTickets.Count())
                    return Tls13Error.CreateIllegalParameterAlert(
                        "ClientWaitForServerHelloState/parseServerKeyShare - PresharedKeyExtension.SelectedIdentity out of range.");

                var ticket = PskTickets[selectedIdentity];
                // The ticket is marked as used as soon as the server selects it, even if the
                // KeyShare check below then fails.
                ticket.SessionTicket.MarkTicketAsUsed();
                pskFullTicket = ticket;
            }

            var keyShareExtension = Optional<KeyShareServerHelloExtension>.None;

            // A KeyShare is required when there is no PSK, and when the server sends one alongside
            // a PSK there must be exactly one.
            if (!hasPresharedKeyExtension || serverKeyShareExtensions.Any())
            {
                if (serverKeyShareExtensions.Count() != 1)
                    return  Tls13Error.CreateIllegalParameterAlert(
                           "ClientWaitForServerHelloState/parseServerKeyShare - KeyShare extension - invalid number of extensions (expected 1).");

                keyShareExtension = serverKeyShareExtensions.First().AsTypedExtension<KeyShareServerHelloExtension>();
            }

            var result = new ServerKeyShareData()
            {
                KeyShareServerHello = keyShareExtension,
                PskFullTicket = pskFullTicket
            };
            return result;
        }

        /// <summary>
        /// Result holder for parseServerKeyShare. Both setters turn null into None, so callers can
        /// rely on getting an Optional back, never null.
        /// </summary>
        private class ServerKeyShareData
        {
            private Optional<KeyShareServerHelloExtension> _keyShareServerHello;
            private Optional<PskTicketWithKeySchedule> _pskFullTicket;

            public Optional<KeyShareServerHelloExtension> KeyShareServerHello
            {
                get => _keyShareServerHello;
                set => _keyShareServerHello = value ?? Optional<KeyShareServerHelloExtension>.None;
            }

            public Optional<PskTicketWithKeySchedule> PskFullTicket
            {
                get => _pskFullTicket;
                set => _pskFullTicket = value ?? Optional<PskTicketWithKeySchedule>.None;
            }
        }

        private static Tls13Result<Unit> checkCompressionMethod(ServerHelloMessage message)
        {
            // Any value other than 0 is rejected with an illegal-parameter alert.
            if (message.LegacyCompressionMethod != 0)
                return Tls13Error.CreateIllegalParameterAlert(
                    "ClientWaitForServerHelloState/checkCompressionMethod - ServerHello message - unexpected LegacyCompressionMethod value.");

            return Unit.Default;
        }

        private static Tls13Result<StandardCipherSuite> checkCipherSuites(ServerHelloMessage serverHelloMessage,
            ClientHelloMessage clientHello)
        {
            // The server must pick one of the suites the ClientHello offered; only then is the raw
            // value cast to StandardCipherSuite.
            if (!clientHello.CipherSuite.Contains(serverHelloMessage.CipherSuite))
                return Tls13Error.CreateIllegalParameterAlert(
                    "ClientWaitForServerHelloState/checkCipherSuitesServerHello message - unexpected CipherSuite value. ClientHello does not allow cipher suite.");

            return (StandardCipherSuite)serverHelloMessage.CipherSuite;
        }

        private static Tls13Result<Unit> checkAlpnExtensionNotPresent(ServerHelloMessage message)
        {
            // ALPN must not appear in ServerHello; when ALPN is used, it is carried elsewhere.
            if (message.HasExtension(ExtensionType.ApplicationLayerProtocolNegotiation))
                return Tls13Error.CreateIllegalParameterAlert(
                    "ClientWaitForServerHelloState/checkAlpnExtensionNotPresent - AppLayerProtocolNegotiation extension is not allowed in ServerHello message.");

            return Unit.Default;
        }

        private static Tls13Result<Unit> checkLegacySession(ServerHelloMessage message, ClientHelloMessage clientHello)
        {
            // Lengths are compared first because the constant-time compare reads exactly as many
            // bytes as the ClientHello session id holds. The constant-time compare keeps its
            // timing independent of the id contents.
            if (message.LegacySessionIdEcho.Count != clientHello.LegacySessionId.Count
                || !ByteArrayHelper.CompareConstantTime(message.LegacySessionIdEcho.AsArray(), 0,
                    clientHello.LegacySessionId.AsArray(), 0, clientHello.LegacySessionId.Count))
                return Tls13Error.CreateIllegalParameterAlert(
                    "ClientWaitForServerHelloState/checkLegacySession - ServerHello message - unexpected LegacySessionIdEcho value. ClientHello has different LegacySessionId value.");

            return Unit.Default;
        }
        
        private Tls13Result<Unit> checkPskHashCompatibility(Optional<PskTicketWithKeySchedule> pskFullTicket, StandardCipherSuite selectedCipherSuite)
        {
            // With no PSK selected this passes. With a PSK, the hash of the chosen suite must
            // equal the hash that ticket requires.
            return   pskFullTicket.Match(ticket =>
                {
                    var hashAlgId = _hashServiceProvider.GetHashAlgorithmIdForCipherSuite(selectedCipherSuite);
                    return ticket.RequiredHashAlgorithmId == hashAlgId
                        ? Unit.Default.ToTls13Result()
                        : Tls13Error.CreateIllegalParameterAlert(
                            $"ClientWaitForServerHelloState/checkPskHashCompatibilityResult - Server hash algorithm in cipher suite does not match PSK ticket hash algorithm.");
                },
                () => Unit.Default);
        }

        /// <summary>
        /// Builds the ClientHello sent after a HelloRetryRequest. It offers only the suite the
        /// server selected and appends the given extensions, plus a PSK extension when any ticket
        /// is still usable.
        /// </summary>
        private Tls13Result<ClientHelloMessage> createHrrClientHelloMessage(ClientHelloMessage oldClientHello,
            ServerHelloMessage hrrMessage, StandardCipherSuite selectedCipherSuite,
            ArrayView<Extension> newClientHelloExtensions)
        {
            var serverHashAlgorithm = _hashServiceProvider.GetHashAlgorithmIdForCipherSuite(selectedCipherSuite);
            var pskWithKeySchedule = PskTickets
                .Where(ticket => ticket.RequiredHashAlgorithmId == serverHashAlgorithm)
                .ToArray();
            // PskTickets is cleared here and, if any tickets remain usable, refilled below with
            // just those tickets. This keeps later SelectedIdentity lookups in line with the
            // identities offered in the new hello.
            PskTickets.Clear();

            if (!pskWithKeySchedule.Any())
            {
                //Case a) No valid tickets on that
                return new ClientHelloMessage(
                    oldClientHello.LegacyVersion,
                    oldClientHello.Random,
                    oldClientHello.LegacySessionId,
                    new ushort[] { (ushort)selectedCipherSuite },
                    oldClientHello.LegacyCompressionMethods,
                    newClientHelloExtensions);
            }

            // Caseb b) One or more PSK tickets usable

            PskTickets.AddRange(pskWithKeySchedule);
            
            // The truncated extension holds the identities and binder placeholders of the right
            // size, so the hello can be serialized with its final length before the real binders
            // are known.
            var truncatedPskExtension = PskSessionTicketCommonLogic.CreateTruncatedPskExtension(pskWithKeySchedule.Select(ticketWithKeySchedule => ticketWithKeySchedule.SessionTicket));
            newClientHelloExtensions =
                newClientHelloExtensions.Append(new Extension[] { truncatedPskExtension }); //this is last extension

            var truncatedHelloWithExtensions = new ClientHelloMessage(
                oldClientHello.LegacyVersion,
                oldClientHello.Random,
                oldClientHello.LegacySessionId,
                new ushort[] { (ushort)selectedCipherSuite },
                oldClientHello.LegacyCompressionMethods,
                newClientHelloExtensions,
                truncatedPskExtension);


            var truncatedClientHelloData = MessageSerializer.Serialize(truncatedHelloWithExtensions);
            // The serialized truncated hello is stored so the binders can be computed over exactly
            // these bytes.
            truncatedHelloWithExtensions.TruncatedRawData = truncatedClientHelloData;

            //we truncate rawdata so we can reconstruct binders hash

            var transcriptData = oldClientHello.TranscriptRawData.Merge(hrrMessage.TranscriptRawData);
            return PskSessionTicketCommonLogic.CreateClientHelloWithFullPskExtension(
                truncatedHelloWithExtensions,
                pskWithKeySchedule,
                truncatedPskExtension.OfferedPsks.Identities,
                transcriptData,
                _binderEntryService);
        }

        private Tls13Result<Unit> trySavePskTicket(Optional<PskTicketWithKeySchedule> pskFullTicket)
        {
            // Always succeeds. It stores the chosen ticket, or None, in SelectedPskTicket for
            // later states.
            SelectedPskTicket = pskFullTicket;
            return Unit.Default;
        }
    }
}
