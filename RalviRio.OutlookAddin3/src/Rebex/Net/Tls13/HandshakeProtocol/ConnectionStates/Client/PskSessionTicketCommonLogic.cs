/*
 * Builds the pre_shared_key extension of a ClientHello in two steps. First,
 * CreateTruncatedPskExtension lists the ticket identities with placeholder binders sized to each
 * ticket's hash, so the hello can be serialized and its TruncatedRawData set. Then
 * CreateClientHelloWithFullPskExtension computes a real binder per ticket over the earlier
 * transcript plus those truncated bytes, and puts the full extension into the hello. The first
 * overload first creates early secrets and also returns those tickets, so the caller keeps them.
 */
using System.Collections.Generic;
using System.Linq;
using Rebex.Net.Tls13.CryptoServices.PresharedKey;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.PseudoRandomComputation;
using Rebex.Net.Tls13.CryptoServices.Extensions;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates.Client
{
    internal static class PskSessionTicketCommonLogic
    {
        public static Tls13Result<ClientHelloMessagePskTicketsPair> CreateClientHelloWithFullPskExtension(
            ClientHelloMessage truncatedClientHello,
            IEnumerable<PskSessionTicket> pskSessionTickets,
            ArrayView<PskIdentity> pskIdentities,
            IPskSessionTicketService _pskTicketService,
            IPskBinderEntryService _pskBinderService)
        {
            // Early secrets are generated from the tickets with an empty byte argument, and the
            // same tickets are returned in the pair so they can be matched later to the identity
            // the server selects.
            var ticketsWithEarlySecrets = _pskTicketService.GenerateEarlySecretsForPskTickets(pskSessionTickets,
                ArrayView<byte>.Empty);

            return CreateClientHelloWithFullPskExtension(
                truncatedClientHello,
                ticketsWithEarlySecrets,
                pskIdentities,
                ArrayView<byte>.Empty,
                _pskBinderService)
                .Select(message => new ClientHelloMessagePskTicketsPair(message, ticketsWithEarlySecrets));
        }

        public static Tls13Result<ClientHelloMessage> CreateClientHelloWithFullPskExtension(ClientHelloMessage truncatedClientHello,
            IEnumerable<PskTicketWithKeySchedule> pskTicketsWithKeySchedule,
            ArrayView<PskIdentity> pskIdentities,
            ArrayView<byte> currentTranscriptData,
            IPskBinderEntryService _pskBinderService)
        {
            // Binder input is the earlier transcript followed by the truncated hello. After a
            // HelloRetryRequest, that transcript holds the first ClientHello and the
            // HelloRetryRequest.
            var transcriptData = currentTranscriptData.Merge(truncatedClientHello.TruncatedRawData);

            // One binder is created per ticket, in the same order as the tickets, using that
            // ticket's binder secret and hash algorithm. This order has to match the order of
            // pskIdentities.
            var pskBinders = pskTicketsWithKeySchedule
                .Select(ticket => new
                {
                    TBinderSecret = ticket.KeyScheduleResult.Secrets.BinderSecret,
                    RequiredHashAlgorithmId = ticket.RequiredHashAlgorithmId
                })
                .Select(binderSecretHashAlgPair =>
                    _pskBinderService.CreatePskBinderEntry(
                        binderSecretHashAlgPair.TBinderSecret,
                        transcriptData,
                        binderSecretHashAlgPair.RequiredHashAlgorithmId))
                .ToArray();

            var newPsk = new PresharedKeyExtension(
                new OfferedPsks(pskIdentities, pskBinders)
            );

            var newClientHello = truncatedClientHello.WithFullPskExtension(newPsk);
            return newClientHello;
        }

        public static PresharedKeyExtension CreateTruncatedPskExtension(
            IEnumerable<PskSessionTicket> validPskSessionTickets)
        {
            var pskIdentites = validPskSessionTickets
                .Select(ticket => new PskIdentity(ticket.NewSessionTicket.Ticket, ticket.ObfuscatedTicketAge))
                .ToArray();

            //Calculate from origin cipher suite hash size
            var pskBinderEntries = validPskSessionTickets
                .Select(ticket => new PskBinderEntry(ticket.TlsOriginalSessionData.HashingAlgorithmId.GetHashSizePlaceholder()))
                .ToArray();

            var offeredPsks = new OfferedPsks(pskIdentites, pskBinderEntries);
            
            var newPsk = new PresharedKeyExtension(
                offeredPsks,
                true
            );

            return newPsk;
        }
    }

    internal class ClientHelloMessagePskTicketsPair
    {
        /// <summary>
        /// Both arguments are required; null throws ArgumentNullException.
        /// </summary>
        public ClientHelloMessagePskTicketsPair(ClientHelloMessage newClientHelloMessage, IEnumerable<PskTicketWithKeySchedule> ticketsWithEarlySecrets)
        {
            if (newClientHelloMessage == null) throw new System.ArgumentNullException(nameof(newClientHelloMessage));
            if (ticketsWithEarlySecrets == null) throw new System.ArgumentNullException(nameof(ticketsWithEarlySecrets));
            
            NewClientHelloMessage = newClientHelloMessage;
            TicketsWithEarlySecrets = ticketsWithEarlySecrets;
        }

        public ClientHelloMessage NewClientHelloMessage { get; private set; }
        public IEnumerable<PskTicketWithKeySchedule> TicketsWithEarlySecrets { get; private set; }
    }
}
