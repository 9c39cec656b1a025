/*
 * Builds the receive-side step that turns raw incoming bytes into TLS record results. Each call
 * merges any leftover fragment from the previous state with the new bytes and passes them to the
 * record deserializer, together with the saved header and the current request's decryptor and read
 * counter. The deserializer's result serves both as the next state and as the step's output.
 * Successful results are also added to the request, and full records are logged.
 */
using System;
using System.Threading.Tasks;
using Rebex.Net.Tls13.RecordProtocol.Processors;
using Rebex.Net.DataFlow;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.Utils;
using Rebex.Tasks;
using Rebex.Utils;

namespace Rebex.Net.Tls13.DataFlow.Nodes
{
    internal static class RecordDeserializerNode
    {
        /// <summary>
        /// The argument checks run once, when the delegate is created, not on every received chunk.
        /// </summary>
        public static Func<ArrayView<byte>, DeserializeRecordResult, IDataFlowContext, Task<TransformFuncResultPair<DeserializeRecordResult, Tls13Result<DeserializeRecordResult>>>>
            ParseRecordFunc(IRecordDeserializer deserializer, ILog log)
        {
            if (deserializer == null)
            {
                throw new ArgumentNullException(nameof(deserializer));
            }

            if (log == null)
            {
                throw new ArgumentNullException(nameof(log));
            }

            return (receivedData, lastDr, context) =>
            {
                // A null state is treated as Empty, so the first call starts with no fragment and
                // no header.
                lastDr = lastDr ?? DeserializeRecordResult.Empty;

                // Prepending the previous FragmentStart lets a record split across several reads
                // be parsed as one contiguous buffer.
                var data = lastDr.FragmentStart.Merge(receivedData);

                if (data.IsEmpty)
                {
                    // With no bytes at all, Empty is returned as both state and output, and the
                    // deserializer is not called.
                    return TransformFuncResultPair.MakeResult(DeserializeRecordResult.Empty, DeserializeRecordResult.Empty.ToTls13Result()).AsTask();
                }

                var receiveDataRequest = context.Request as ReceiveDataRequest;

                // The request supplies the decryptor and the read record counter that apply to
                // this record.
                var deserializeResult = deserializer.Deserialize(
                    data, lastDr.Header, receiveDataRequest.Decryptor, receiveDataRequest.ReadRecordCounter);

                tryAddDeserializerResultToRequest(deserializeResult, (ReceiveDataRequest)context.Request, log);

                // On error the state resets to Empty, so any buffered fragment is discarded, while
                // the error itself is still passed on as the output.
                return TransformFuncResultPair.MakeResult(
                        deserializeResult.Match(error => DeserializeRecordResult.Empty, result => result),
                        deserializeResult)
                    .AsTask();
            };
        }

        private static void tryAddDeserializerResultToRequest(
            Tls13Result<DeserializeRecordResult> lastDeserializerResult,
            ReceiveDataRequest receiveDataRequest, ILog log)
        {
            // Errors are ignored here; fragments are stored on the request but not logged, and
            // only FullRecord results are logged.
            lastDeserializerResult.Match(
                error => { },
                result =>
                {
                    receiveDataRequest.AddDeserializeRecordResult(result);

                    if (result.Type == DeserializeResultType.FullRecord)
                    {
                        logReceivedPacket(log, result);
                    }
                });
        }

        private static void logReceivedPacket(ILog log, DeserializeRecordResult result)
        {
            // The Verbose check avoids formatting the message when verbose logging is off.
            if (log.IsLogEnabled(LogLevel.Verbose))
            {
                log.Write(LogLevel.Verbose, "TLS",
                    StringUtil.Format("Received TLS packet ({0}):", Tls13EnumHelper.ToString(result.ContentType)), result.RecordContent);
            }
        }
    }
}
