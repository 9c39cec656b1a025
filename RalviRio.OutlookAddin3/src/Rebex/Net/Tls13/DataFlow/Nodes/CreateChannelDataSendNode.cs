/*
 * Builds the step that runs after a send completes. It logs what kind of content was sent and then
 * emits the SendDataRequest from the data-flow context as a successful IChannelMessage result. The
 * byte count passed in is not used.
 */
using Rebex.Net.DataFlow;
using Rebex.Net.Tls13.AlertProtocol;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.RecordProtocol;
using Rebex.Net.Tls13.Utils;
using Rebex.Tasks;
using Rebex.Utils.Functional;
using System;
using System.Threading.Tasks;

namespace Rebex.Net.Tls13.DataFlow.Nodes
{
    internal static class CreateChannelDataSendNode
    {
        /// <summary>
        /// The log is checked when the step is built. The returned func carries no state across
        /// calls and always returns Unit.
        /// </summary>
        public static Func<int, Unit, IDataFlowContext, Task<TransformFuncResultPair<Unit, Tls13Result<IChannelMessage>>>> CreateChannelDataSendMessageFunc(ILog log)
        {
            if (log == null) throw new ArgumentNullException("log");
            return (bytesSent, _, context) =>
            {
                // If the context request is not a SendDataRequest, `as` yields null and the
                // logging call below throws on it.
                var sendDataRequest = context.Request as SendDataRequest;
                logSendOperation(log, sendDataRequest);
                return TransformFuncResultPair
                    .MakeResult<Tls13Result<IChannelMessage>, Unit>(result: Unit.Default, values: (sendDataRequest as IChannelMessage).ToTls13Result<IChannelMessage>())
                    .AsTask<TransformFuncResultPair<Unit, Tls13Result<IChannelMessage>>>();
            };
        }

        private static void logSendOperation(ILog log, SendDataRequest sendDataRequest)
        {
            // Only ChangeCipherSpec, Alert and Handshake content produce a log line. Every other
            // content type, application data among them, is sent without a log entry.
            var contentType = sendDataRequest.ContentType;

            switch (contentType)
            {
                case ContentType.ChangeCipherSpec:
                    log.Write(LogLevel.Debug, "TLS", "CipherSpec:ChangeCipherSpec was sent.");
                    break;
                case ContentType.Alert:
                    // If the content is absent or of another type, a generic alert line is written
                    // instead. The named form is written only when Debug is enabled.
                    if (sendDataRequest.Content.GetValueOrElse(null) is Alert alert)
                    {
                        if (log.IsLogEnabled(LogLevel.Debug))
                            log.WriteFormat(LogLevel.Debug, "TLS", "Alert:{0} was sent.", alert.GetAlertName());
                    }
                    else
                        log.Write(LogLevel.Debug, "TLS", "Alert:Alert was sent.");
                    break;
                case ContentType.Handshake:
                    // Handshake content is treated the same way. It is named when it is a
                    // HandshakeMessageBase, and a generic line is written otherwise.
                    if (sendDataRequest.Content.GetValueOrElse(null) is HandshakeMessageBase handshakeMessage)
                    {
                        if (log.IsLogEnabled(LogLevel.Debug))
                            log.WriteFormat(LogLevel.Debug, "TLS", "HandshakeMessage:{0} was sent.", handshakeMessage.GetMessageName());
                    }
                    else
                        log.Write(LogLevel.Debug, "TLS", "HandshakeMessage:HandshakeMessage was sent.");
                    break;
                default:
                    break;
            }
        }
    }
}
