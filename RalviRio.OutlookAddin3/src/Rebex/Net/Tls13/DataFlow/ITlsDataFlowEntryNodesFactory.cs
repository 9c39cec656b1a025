/*
 * Builds the entry nodes of a TLS data flow over a lower channel, for one connection.
 */
using Rebex.Net.Channels;
using Rebex.Net.Tls13.DataFlow.Nodes;
using Rebex.Utils;

namespace Rebex.Net.Tls13.DataFlow
{
    internal interface ITlsDataFlowEntryNodesFactory : IDisposableAsync
    {
        TlsDataFlowEntryNodes CreateTlsDataFlow(IChannel lowerLayerChannel, int tlsConnectionId, ILog log, Tls13ChannelSettings channelSettings);
    }
}
