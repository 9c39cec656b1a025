/*
 * Parses incoming alert records and passes each one on as an error result, logging it along the
 * way. CanAcceptFunc is the gate that decides which record results reach this node.
 */
using Rebex.IO;
using Rebex.Net.DataFlow;
using Rebex.Net.Tls13.AlertProtocol;
using Rebex.Net.Tls13.AlertProtocol.Processors;
using Rebex.Net.Tls13.RecordProtocol;
using Rebex.Net.Tls13.RecordProtocol.Processors;
using Rebex.Net.Tls13.Utils;
using Rebex.Tasks;
using Rebex.Utils.Functional;
using System;
using System.Threading.Tasks;

namespace Rebex.Net.Tls13.DataFlow.Nodes
{
    internal static class AlertNode
    {
        /// <summary>
        /// Null arguments are rejected when the node is built, not on the first alert. The returned
        /// func keeps no state of its own apart from the two values it captures.
        /// </summary>
        public static Func<Tls13Result<DeserializeRecordResult>, Task<Tls13Result<Alert>>> DeserializeAlertFunc(AlertDeserializer deserializer, ILog log)
        {
            if (deserializer == null) throw new ArgumentNullException("deserializer");
            if (log == null) throw new ArgumentNullException("log");
            return tls13Result =>
            {
                var record = new PacketStream(tls13Result.Value.RecordContent);
                var alert = deserializer.Deserialize(record);
                logAlertReceived(log, alert);
                // A received alert never becomes a success value. It is wrapped in a Tls13Error
                // with no exception, so downstream nodes only see it on their error path.
                return new Tls13Error(alert, Optional<Exception>.None, true)
                    .ToTls13Result<Alert>()
                    .AsTask();
            };
        }

        private static void logAlertReceived(ILog log, Alert alert)
        {
            // The Debug line is formatted only when Debug is enabled. The Verbose line is always
            // handed to the log, which does its own filtering.
            if (log.IsLogEnabled(LogLevel.Debug))
                log.WriteFormat(LogLevel.Debug, "TLS", "Alert:{0} was received.", alert.GetAlertName());
            log.WriteFormat(LogLevel.Verbose, "TLS", "Received {0}.", alert);
        }

        /// <summary>
        /// Errors are always accepted so they keep flowing. A success is accepted only if it is a
        /// full record with alert content type.
        /// </summary>
        public static bool CanAcceptFunc(Tls13Result<DeserializeRecordResult> result, IDataFlowContext dataFlowContext)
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
                            && recordResult.ContentType == ContentType.Alert);
                    });
        }
    }
}
