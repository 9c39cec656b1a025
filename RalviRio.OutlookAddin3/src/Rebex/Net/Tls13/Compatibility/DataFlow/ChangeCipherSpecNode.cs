/*
 * Handles incoming ChangeCipherSpec records in the TLS 1.3 record flow. CanAccept picks out
 * complete records of that content type, and the processor built by InitProcessNextRecord consumes
 * each one by logging it and returning an empty byte view, so such a record passes no data to the
 * layers above.
 */
using System;
using System.Threading.Tasks;
using Rebex.IO.Logging;
using Rebex.Net.DataFlow;
using Rebex.Net.Tls13.RecordProtocol;
using Rebex.Net.Tls13.RecordProtocol.Processors;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.Compatibility.DataFlow
{
    internal static class ChangeCipherSpecNode
    {
        public static Func<Tls13Result<DeserializeRecordResult>, Task<Tls13Result<ArrayView<byte>>>> InitProcessNextRecord(ILog log)
        {
            if (log == null)
            {
                throw new ArgumentNullException(nameof(log));
            }
            // The record argument is ignored. The log is captured by this closure, which is why it
            // is checked for null before the closure is built.
            return (Tls13Result<DeserializeRecordResult> _) =>
            {
                log.Write(LogLevel.Debug, "TLS", "CipherSpec:ChangeCipherSpec was received.");
                return Tls13ResultExtensions.ToTls13Result(ArrayView<byte>.Empty).AsTask();
            };
        }

        /// <summary>
        /// Failed results and partial records are refused, so the processor only ever receives a
        /// whole ChangeCipherSpec record.
        /// </summary>
        public static bool CanAccept(Tls13Result<DeserializeRecordResult> tls13Result, IDataFlowContext context)
        {
            return tls13Result.HasValue &&
                   tls13Result.Value.Type == DeserializeResultType.FullRecord &&
                   tls13Result.Value.ContentType == ContentType.ChangeCipherSpec;
        }
    }
}
