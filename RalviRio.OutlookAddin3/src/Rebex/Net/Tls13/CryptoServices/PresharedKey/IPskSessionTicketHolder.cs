/*
 * Supplies the stored session tickets asynchronously for pre-shared key resumption.
 */
using System.Threading.Tasks;
using Rebex.Utils;

namespace Rebex.Net.Tls13.CryptoServices.PresharedKey
{
    internal interface IPskSessionTicketHolder
    {
        Task<ArrayView<PskSessionTicket>> GetPskSessionTickets();
    }
}
