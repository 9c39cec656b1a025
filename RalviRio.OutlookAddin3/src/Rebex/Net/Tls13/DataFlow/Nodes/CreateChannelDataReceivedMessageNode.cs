/*
 * Supplies the steps that turn received input into an IChannelMessage. An alert becomes an error
 * result. A handshake transition or an application-data record makes the request held in the
 * data-flow context the emitted message. CanAcceptAppDataFunc filters which record results reach
 * the application-data step. None of these steps changes node state; each returns Unit as its
 * state.
 */
using Rebex.IO;
using Rebex.Net.DataFlow;
using Rebex.Net.Tls13.AlertProtocol;
using Rebex.Net.Tls13.HandshakeProtocol.ConnectionStates;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.RecordProtocol;
using Rebex.Net.Tls13.RecordProtocol.Processors;
using Rebex.Net.Tls13.Utils;
using Rebex.Tasks;
using Rebex.Utils.Functional;
using System;
using System.Threading.Tasks;

namespace Rebex.Net.Tls13.DataFlow.Nodes
{
    internal static class CreateChannelDataReceivedMessageNode
    {
        /// <summary>
        /// The alert is passed on as an error result carrying no message.
        /// </summary>
        public static Func<Alert, Task<Tls13Result<IChannelMessage>>> ChannelDataReceivedMessageFromAlertFunc()
        {
            return alert =>
            {
                return new Tls13Error(alert)
                    .ToTls13Result<IChannelMessage>()
                    .AsTask<Tls13Result<IChannelMessage>>();
            };
        }

        /// <summary>
        /// Several holders can share one DataRequest. While RefCount is above 1, the call only
        /// decrements the count and emits an empty array, so no message goes out yet. For example,
        /// with a count of 2 the first call emits nothing, and a call that then sees a count of 1
        /// emits the request itself.
        /// </summary>
        public static Func<HandshakeTransitionResult, Unit, IDataFlowContext, Task<TransformFuncResultPair<Unit, IChannelMessage>>> ChannelDataReceivedMessageFromHandshakeTransitionResultFunc()
        {
            return (htr, _, context) =>
            {
                // The context request must be a DataRequest. Otherwise `as` yields null and the
                // RefCount read below throws.
                var sendMessage = context.Request as DataRequest;

                if (sendMessage.RefCount > 1)
                {
                    sendMessage.DecrementRefCount();
                    return TransformFuncResultPair
                        .MakeResult<IChannelMessage, Unit>(result: Unit.Default, values: new IChannelMessage[0])
                        .AsTask<TransformFuncResultPair<Unit, IChannelMessage>>();
                }

                // The request object itself is the emitted message, not a copy built from the
                // transition result.
                var channelMessage = (sendMessage as IChannelMessage);
                return TransformFuncResultPair
                    .MakeResult<IChannelMessage, Unit>(result: Unit.Default, values: channelMessage)
                    .AsTask<TransformFuncResultPair<Unit, IChannelMessage>>();
            };
        }

        /// <summary>
        /// The deserialized record is ignored. The emitted value is the context's
        /// ReceiveDataRequest wrapped as a success result, and a non-ReceiveDataRequest request
        /// becomes null here.
        /// </summary>
        public static Func<DeserializeRecordResult, Unit, IDataFlowContext, Task<TransformFuncResultPair<Unit, Tls13Result<IChannelMessage>>>> ChannelDataReceivedMessageFromApplicationDataFunc()
        {
            return (deserializeResult, _, context) =>
            {
                var sendMessage = context.Request as ReceiveDataRequest;

                return TransformFuncResultPair
                    .MakeResult<Tls13Result<IChannelMessage>, Unit>(result: Unit.Default, values: sendMessage.ToTls13Result<IChannelMessage>())
                    .AsTask<TransformFuncResultPair<Unit, Tls13Result<IChannelMessage>>>();
            };
        }

        /// <summary>
        /// Same rule as the alert gate, but for application data. Errors always pass, and a success
        /// passes only when it is a full record of ApplicationData type.
        /// </summary>
        public static bool CanAcceptAppDataFunc(Tls13Result<DeserializeRecordResult> result, IDataFlowContext dataFlowContext)
        {
            return result
                .Match(
                    error =>
                    {
                        return true;
                    },
                    recordResult =>
                    {
                        return (recordResult.Type == DeserializeResultType.FullRecord
                            && recordResult.ContentType == ContentType.ApplicationData);
                    });
        }
    }
}
