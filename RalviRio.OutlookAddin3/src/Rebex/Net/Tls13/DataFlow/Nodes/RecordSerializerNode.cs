/*
 * Builds the send-side step that turns a SendDataRequest's user buffer into serialized TLS
 * records. Each call logs the outgoing content and picks the record-layer version. It then
 * serializes with the request's encryptor and record counter and returns a copy of the request
 * whose system buffer holds the records. Old secrets on the request are destroyed after every
 * call, whatever its outcome.
 */
using System;
using System.Threading.Tasks;
using Rebex.Net.Tls13.AlertProtocol;
using Rebex.Net.Tls13.DataFlow;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.RecordProtocol.Processors;
using Rebex.Net.Tls13.Utils;
using Rebex.Tasks;

namespace Rebex.Net.Tls13.DataFlow.Nodes
{
    internal static class RecordSerializerNode
    {
        /// <summary>
        /// Creates a new instance of <see cref="Func{T, TResult}"/>. This instance represents a part 
        /// of the sending processing chain that is responsible for serialization of application data to records.
        /// </summary>
        /// <param name="recordSerializer">The <see cref="RecordSerializer"/> that is used for the serialization.</param>
        /// <param name="channelSettings">Channel-specific settings</param>
        /// <param name="log">The <see cref="ILog"/> implementation used for logging.</param>
        /// <returns>The <see cref="Func{T, TResult}"/> instance.</returns>
        public static Func<SendDataRequest, Task<Tls13Result<SendDataRequest>>> SerializeRecordFunc(
            RecordSerializer recordSerializer, Tls13ChannelSettings channelSettings, ILog log)
        {
            if (recordSerializer == null)
            {
                throw new ArgumentNullException(nameof(recordSerializer));
            }

            if (channelSettings == null)
            {
                throw new ArgumentNullException(nameof(channelSettings));
            }

            if (log == null)
            {
                throw new ArgumentNullException(nameof(log));
            }

            // The delegate does all its work synchronously and wraps the result in a completed
            // task.
            return
                sendDataRequest =>
                {
                    try
                    {
                        logSendOperation(log, sendDataRequest);

                        // A client's first flight gets Tls10 in the record header; every other
                        // case gets Tls12.
                        var recordVersion = sendDataRequest.SelectProtocolVersionForRecords(channelSettings);

                        // Select maps only a successful serialization into a request carrying the
                        // records; an error result passes through unchanged.
                        var result =
                            recordSerializer.Serialize(
                                    sendDataRequest.UserBuffer, sendDataRequest.ContentType, recordVersion,
                                    sendDataRequest.Encryptor,
                                    sendDataRequest.RecordCounter)
                                .Select(result2 => sendDataRequest.WithSystemBuffer(result2.Records));

                        return result.AsTask();
                    }
                    finally
                    {
                        // Running this in finally means old secrets are destroyed even when
                        // serialization fails or throws.
                        sendDataRequest.DestroyOldSecrets();
                    }
                };
        }

        private static void logSendOperation(ILog log, SendDataRequest sendDataRequest)
        {
            // The early return skips both the raw dump and the content description when verbose
            // logging is off.
            if (!log.IsLogEnabled(LogLevel.Verbose))
            {
                return;
            }

            log.Write(LogLevel.Verbose, "TLS",
                StringUtil.Format("Sending TLS packet ({0}):", Tls13EnumHelper.ToString(sendDataRequest.ContentType)),
                sendDataRequest.UserBuffer);

            // Only Alert and Handshake content is also described as an object; other content types
            // get only the raw byte dump above.
            switch (sendDataRequest.ContentType)
            {
                case RecordProtocol.ContentType.Alert:
                    {
                        // When there is no content, or it is of another type, the pattern match
                        // fails and nothing extra is logged.
                        if (sendDataRequest.Content.GetValueOrElse(null) is Alert alert)
                        {
                            log.WriteFormat(LogLevel.Verbose, "TLS", "Sending {0}.", alert);
                        }
                        break;
                    }

                case RecordProtocol.ContentType.Handshake:
                    {
                        if (sendDataRequest.Content.GetValueOrElse(null) is HandshakeMessageBase message)
                        {
                            log.WriteFormat(LogLevel.Verbose, "TLS", "Sending {0}.", message);
                        }
                        break;
                    }
            }
        }
    }
}
