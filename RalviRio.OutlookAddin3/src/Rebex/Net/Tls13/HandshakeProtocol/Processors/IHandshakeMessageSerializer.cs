using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Processors
{
    internal interface IHandshakeMessageSerializer
    {
        /// <summary>
        /// Serialize message to stream
        /// </summary>
        /// <param name="messsage">message to serialize to stream</param>
        ArrayView<byte> Serialize(HandshakeMessageBase messsage);
    }
}
