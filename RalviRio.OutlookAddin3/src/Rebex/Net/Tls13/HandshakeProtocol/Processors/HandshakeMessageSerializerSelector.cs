/*
 * Top-level serializer that picks the serializer registered for a message's header type and
 * delegates to it. Pseudo messages are refused with ArgumentException before the lookup, so they
 * never reach a serializer.
 */
using System;
using System.Collections.Concurrent;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Processors
{
	internal class HandshakeMessageSerializerSelector : IHandshakeMessageSerializer
	{
		private readonly ConcurrentDictionary<HandshakeMessageType, IHandshakeMessageSerializer> _serializers;

		public HandshakeMessageSerializerSelector(ConcurrentDictionary<HandshakeMessageType, IHandshakeMessageSerializer> serializers)
		{
			_serializers = serializers;
		}

		public ArrayView<byte> Serialize(HandshakeMessageBase messsage)
		{
			if (messsage == null)
			{
				throw new ArgumentNullException(nameof(messsage));
			}
			// The pseudo-message check comes before the header is read for the lookup.
			if (messsage.IsPseudoMessage)
			{
				throw new ArgumentException("message");
			}
			HandshakeMessageType messageType = messsage.Header.MessageType;

			IHandshakeMessageSerializer serializer;
			_serializers.TryGetValue(messageType, out serializer);

			return serializer.Serialize(messsage);
		}
	}
}
