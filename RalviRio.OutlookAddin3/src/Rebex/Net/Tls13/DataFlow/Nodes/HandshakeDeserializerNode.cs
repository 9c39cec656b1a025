/*
 * Turns the content of complete handshake records into handshake messages, carrying any partial
 * message over from the previous record. DeserializeFunc returns a transform that puts leftover
 * bytes in front of the new record content and parses messages one after another. It stops when a
 * message is incomplete, when the bytes run out, or when a ServerHello asks for a downgrade. The
 * unconsumed bytes, and a header already read, are returned as node state for the next record, and
 * the record is marked fragmented when bytes remain. If no message completes, one
 * EmptyPseudoMessage reports how many more bytes are needed.
 */
namespace Rebex.Net.Tls13.DataFlow.Nodes
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Rebex.Net.DataFlow;
    using Rebex.Net.Tls13.HandshakeProtocol.Messages;
    using Rebex.Net.Tls13.HandshakeProtocol.Processors;
    using Rebex.Net.Tls13.RecordProtocol;
    using Rebex.Net.Tls13.RecordProtocol.Processors;
    using Rebex.Net.Tls13.Utils;
    using Rebex.Tasks;
    using Rebex.Utils;
    using Rebex.Utils.Functional;

    /// <summary>
    /// Node which transforms IO data to protocol Handshake Messages.
    /// </summary>
    internal static class HandshakeDeserializerNode
    {
        /// <summary>
        /// The returned function gets the current record, the state returned by the previous call
        /// (null on the first record) and the context, and it completes synchronously.
        /// </summary>
        public static Func<DeserializeRecordResult, DeserializeHandshakeDataResult<HandshakeMessageBase>, IDataFlowContext, Task<TransformFuncResultPair<DeserializeHandshakeDataResult<HandshakeMessageBase>, Tls13Result<HandshakeMessageBase>>>> DeserializeFunc(
            IHandshakeMessageDeserializer deserializer, ILog log)
        {
            if (deserializer == null)
            {
                throw new ArgumentNullException("deserializer");
            }

            if (log == null)
            {
                throw new ArgumentNullException("log");
            }

            return (deserializeRecordResult, lastDeserializeHandshakeResult, context) =>
                   {
                       var lastDeserializeResultMessagesPair =
                           parseHandshakeMessages(deserializer, lastDeserializeHandshakeResult, deserializeRecordResult, context, log);
                       var firstNotDeserializedData = lastDeserializeResultMessagesPair.LastResult;
                       // Leftover bytes mean a message continues in a later record, or parsing
                       // stopped after a downgrade-requesting ServerHello, so the record layer is
                       // told the record is fragmented.
                       if (!firstNotDeserializedData.RemainingRawData.IsEmpty)
                       {
                           deserializeRecordResult.MarkAsFragmentedHandshakeRecord();
                       }

                       // The leftover result is handed back and arrives as
                       // lastDeserializeHandshakeResult with the next record.
                       return TransformFuncResultPair.MakeResult(firstNotDeserializedData, lastDeserializeResultMessagesPair.Messages).AsTask();
                   };
        }

        /// <summary>
        /// Determines whether [can accept func] [the specified deserialize record result].
        /// </summary>
        /// <param name="result">The deserialize record result.</param>
        /// <param name="dataFlowContext">The data flow context.</param>
        /// <returns>
        /// <c>true</c> if [can accept func] [the specified deserialize record result]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAcceptFunc(Tls13Result<DeserializeRecordResult> result, IDataFlowContext dataFlowContext)
        {
            // Error results are always accepted so they keep flowing; successful results are
            // accepted only for complete records whose content type is Handshake.
            return result.Match(_ => true, recordResult => recordResult.Type == DeserializeResultType.FullRecord && recordResult.ContentType == ContentType.Handshake);
        }

        /// <summary>
        /// Pairs the messages parsed from one record with the final deserialize result, which holds
        /// the unconsumed bytes and possibly a header whose body is still missing.
        /// </summary>
        private struct LastDeserializeResultMessagesPair
        {
            public LastDeserializeResultMessagesPair(IEnumerable<Tls13Result<HandshakeMessageBase>> messages, DeserializeHandshakeDataResult<HandshakeMessageBase> lastResult)
                : this()
            {
                Messages = messages;
                LastResult = lastResult;
            }

            public IEnumerable<Tls13Result<HandshakeMessageBase>> Messages { get; private set; }

            public DeserializeHandshakeDataResult<HandshakeMessageBase> LastResult { get; private set; }
        }

        private static LastDeserializeResultMessagesPair parseHandshakeMessages(IHandshakeMessageDeserializer deserializer, DeserializeHandshakeDataResult<HandshakeMessageBase> lastDeserializeHandshakeResult,
                                                                                DeserializeRecordResult deserializeRecordResult, IDataFlowContext context, ILog log)
        {
            var messages = new List<Tls13Result<HandshakeMessageBase>>();
            var lastDeserializeResult = lastDeserializeHandshakeResult;
            // On the first record, or when nothing was left over, this is just the record content.
            var toBeDeserializedData = mergeToBeDeserializedData(deserializeRecordResult, lastDeserializeResult);
            var tlsDowngradeRequired = false;
            do
            {
                // A header kept from the previous record means only the body is read from the
                // merged bytes; otherwise header and body are both read.
                lastDeserializeResult = lastDeserializeResult != null
                                            ? lastDeserializeResult.Header.Match(
                                                header => deserializer.DeserializeBody(toBeDeserializedData, header),
                                                () => deserializer.Deserialize(toBeDeserializedData))
                                            : deserializer.Deserialize(toBeDeserializedData);

                var deserializationSucceed = lastDeserializeResult.DeserializedObject.Match(
                    message =>
                    {
                        logMessageReceived(log, message);
                        messages.Add(message);
                        tlsDowngradeRequired = needsTlsDowngrade(message);
                        // The header is cleared after a full message, so the next iteration reads
                        // a fresh header from the remaining bytes.
                        lastDeserializeResult = new DeserializeHandshakeDataResult<HandshakeMessageBase>(Optional<HandshakeMessageHeader>.None, lastDeserializeResult.RemainingRawData);
                        return true;
                    },
                    () => false);
                toBeDeserializedData = lastDeserializeResult.RemainingRawData;

                // After a ServerHello that requires a downgrade, the bytes that follow it are left
                // unparsed in the remaining data.
                if (!deserializationSucceed || toBeDeserializedData.IsEmpty || tlsDowngradeRequired)
                {
                    break;
                }
            }
            while (true);

            if (!messages.Any())
            {
                // No message completed, so downstream gets a placeholder carrying the byte count
                // still needed instead of nothing.
                var neededBytesForFullMessage = getNeededBytesForFullMessage(lastDeserializeResult);
                messages.Add(new EmptyPseudoMessage(neededBytesForFullMessage));
            }
            else
            {
                // Each message beyond the first adds one reference to the request, so one message
                // adds 0 and three messages add 2.
                var refCountForPreviousNodeToBlock = messages.Count - 1;
                context.Request.AddRefCount(refCountForPreviousNodeToBlock);
            }

            return new LastDeserializeResultMessagesPair(messages, lastDeserializeResult);
        }

        private static void logMessageReceived(ILog log, HandshakeMessageBase message)
        {
            if (log.IsLogEnabled(LogLevel.Debug))
            {
                // The Debug line names only the message type, and the Verbose line writes the
                // whole message.
                log.WriteFormat(LogLevel.Debug, "TLS", "HandshakeMessage:{0} was received.", message.GetMessageName());
            }

            log.WriteFormat(LogLevel.Verbose, "TLS", "Received {0}.", message);
        }

        private static int getNeededBytesForFullMessage(DeserializeHandshakeDataResult<HandshakeMessageBase> lastDeserializeResult)
        {
            var remainingRawDataLength = lastDeserializeResult.RemainingRawData.Count;
            // With a header whose ContentLength is 100 and 30 body bytes already held, the result
            // is 70 + 5 = 75. With no header read yet, the result is 4 + 5 = 9, where 4 is the
            // size of a TLS handshake header.
            var neededBytesForFullMessage =
                lastDeserializeResult.Header.Match(
                    header => (int)header.ContentLength - remainingRawDataLength,
                    () => 4) +

                /*
                    We have to add the size of the fragmentation header which preceded this message. This is
                    necessary for record layer defragmentation if client receives fragmented handshake message
                    which crosses record boundary. If this fragment is not the start of the message client will
                    consider this fragment corrupted handshake message and stop with unexpected message error.
                 */
                5;
            return neededBytesForFullMessage;
        }

        private static bool needsTlsDowngrade(HandshakeMessageBase message)
        {
            // Only a ServerHello can request a downgrade, and the cast is valid because the type
            // is checked first.
            if (message.Header.MessageType != HandshakeMessageType.ServerHello)
            {
                return false;
            }

            var serverHello = (ServerHelloMessage)message;
            return serverHello.ShouldDowngradeToOldTlsVersion();
        }

        private static ArrayView<byte> mergeToBeDeserializedData(DeserializeRecordResult deserializeRecordResult,
            DeserializeHandshakeDataResult<HandshakeMessageBase> lastDeserializeResult)
        {
            // Leftover bytes go first, so a message split across records is reassembled in order.
            return
                lastDeserializeResult != null && !lastDeserializeResult.RemainingRawData.IsEmpty
                    ? lastDeserializeResult.RemainingRawData.Merge(deserializeRecordResult.RecordContent)
                    : deserializeRecordResult.RecordContent;
        }
    }
}
