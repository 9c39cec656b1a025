/*
 * Represents a unit of work that is processed against a TLS data flow channel.
 */
using System.Threading.Tasks;

namespace Rebex.Net.Tls13.DataFlow
{
    internal interface IChannelMessage
    {
        Task ProcessMessage(ITlsDataFlowChannel tlsDataFlowChannel);
    }
}
