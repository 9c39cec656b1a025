/*
 * Describes a received record in the data flow: its content type, payload, fragment flag, and the
 * request it answers.
 */
using Rebex.Net.DataFlow;
using Rebex.Net.Tls13.RecordProtocol;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.DataFlow
{
    internal interface IChannelDataReceivedMessage : IChannelMessage
    {
        DataRequest Request { get; }

        ContentType ContentType { get; }

        Optional<ReceiveDataRequest>  ReceiveDataRequest { get; } 

        bool IsFragment { get; }

        ArrayView<byte> Data { get; }
    }
}
