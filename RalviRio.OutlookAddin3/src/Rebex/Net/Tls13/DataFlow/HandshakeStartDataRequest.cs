/*
 * Lets the handshake be started by sending this object down the same channel path that handles
 * received data. It is a DataRequest of type Other that also implements
 * IChannelDataReceivedMessage and reports Handshake content with an empty, non-fragment payload
 * and no receive request. As a result, the channel reacts to it as though an empty handshake
 * record had arrived.
 */
using System.Threading;
using System.Threading.Tasks;
using Rebex.Net.DataFlow;
using Rebex.Net.Tls13.RecordProtocol;
using Rebex.Tasks;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.DataFlow
{
    internal class HandshakeStartDataRequest : DataRequest, IChannelDataReceivedMessage
    {
        public HandshakeStartDataRequest(ArrayView<byte> requestBuffer, int connectionId, int requestId, CancellationTokenSource dataFlowCts) :
            base(DataRequestType.Other, requestBuffer, connectionId, requestId, dataFlowCts)
        {
        }
        /// <summary>
        /// Unlike the first constructor, this one also takes a completion source and a caller token
        /// and passes both to the base request, so a caller can await or cancel the start.
        /// </summary>
        public HandshakeStartDataRequest(ArrayView<byte> requestBuffer, PreventInliningTaskCompletionSource<int> taskCompletionSource, int connectionId, int requestId, CancellationToken cancellationToken, CancellationTokenSource dataFlowCts) :
            base(DataRequestType.Other, requestBuffer, taskCompletionSource, connectionId, requestId, cancellationToken, dataFlowCts)
        {
        }

        Task IChannelMessage.ProcessMessage(ITlsDataFlowChannel tlsDataFlowChannel)
        {
            // The cast picks the IChannelDataReceivedMessage overload of HandleMessageAsync, which
            // sends this object through the received-data handling rather than a generic message
            // handler.
            return tlsDataFlowChannel.HandleMessageAsync((IChannelDataReceivedMessage)this);
        }

        DataRequest IChannelDataReceivedMessage.Request
        {
            get { return this; }
        }

        ContentType IChannelDataReceivedMessage.ContentType
        {
            get { return ContentType.Handshake; }
        }

        Optional<ReceiveDataRequest> IChannelDataReceivedMessage.ReceiveDataRequest
        {
            // None tells the handler that no user receive is waiting to take data from this
            // message.
            get { return Optional<ReceiveDataRequest>.None; }
        }

        bool IChannelDataReceivedMessage.IsFragment
        {
            get { return false; }
        }

        ArrayView<byte> IChannelDataReceivedMessage.Data
        {
            // The payload is empty because this message only signals the start; no handshake bytes
            // travel with it.
            get { return ArrayView<byte>.Empty; }
        }
    }
}
