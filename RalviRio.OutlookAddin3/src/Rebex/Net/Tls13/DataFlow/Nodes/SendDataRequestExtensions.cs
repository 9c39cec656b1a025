using Rebex.Net.Tls13.DataFlow;

namespace Rebex.Net.Tls13.DataFlow.Nodes
{
    internal static class SendDataRequestExtensions
    {
        /// <summary> In accordance with RFC 5246, for the first flight the record version SHOULD be set to { 3, 1 }.</summary>
        public static ProtocolVersion SelectProtocolVersionForRecords(this SendDataRequest sendDataRequest, Tls13ChannelSettings channelSettings)
        {
            if (sendDataRequest == null)
            {
                throw new System.ArgumentNullException(nameof(sendDataRequest));
            }

            // Only the client's first flight uses the TLS 1.0 marker; all other records, including
            // every server record, use TLS 1.2.
            return sendDataRequest.SendDataInfo.IsFirstFlight
                   && channelSettings.Role == EndPointRole.Client
                ? ProtocolVersion.Tls10
                : ProtocolVersion.Tls12;
        }
    }
}
