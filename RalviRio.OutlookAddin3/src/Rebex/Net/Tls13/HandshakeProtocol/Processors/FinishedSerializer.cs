/*
 * Writes a Finished body: after the base writes the 4-byte header, the verify data follows raw
 * with no length prefix, and its size is carried by the header's ContentLength.
 */
using Rebex.IO;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Processors
{
	internal class FinishedSerializer : HandshakeMessageSerializerBase<FinishedMessage>
	{
		protected override void DoSerialize(PacketStream packetStream, FinishedMessage message)
		{
			packetStream.WriteArrayView(message.VerifyData);
		}
	}
}
