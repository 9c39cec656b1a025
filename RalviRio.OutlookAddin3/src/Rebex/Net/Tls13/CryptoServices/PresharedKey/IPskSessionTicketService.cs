/*
 * Builds a stored ticket from a received NewSessionTicket snapshot, its key schedule and the
 * original session data. It also pairs stored tickets with early secrets computed over the
 * transcript bytes.
 */
using System;
using System.Collections.Generic;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Utils;

namespace Rebex.Net.Tls13.CryptoServices.PresharedKey
{
    internal interface IPskSessionTicketService : IDisposable
    {
        PskSessionTicket CreatePskSessionTicket(NewSessionTicketSnapshot newSessionTicket, KeyScheduleResultBase keySchedule, TlsOriginalSessionData originalSessionData);
        IEnumerable<PskTicketWithKeySchedule> GenerateEarlySecretsForPskTickets(IEnumerable<PskSessionTicket> pskSessionTickets, ArrayView<byte> transcriptRawData);
    }
}
