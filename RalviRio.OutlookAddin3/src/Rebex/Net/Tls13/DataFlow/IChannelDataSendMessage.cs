/*
 * Pairs a queued send request with the number of bytes sent.
 */
using Rebex.Net.DataFlow;
using Rebex.Utils;

namespace Rebex.Net.Tls13.DataFlow
{
    internal interface IChannelDataSendMessage : IChannelMessage
    {
        SendDataRequest Request { get; }

        int BytesSent { get; }
    }
}
