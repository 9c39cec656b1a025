/*
 * Dispatching deserializer. It reuses the base class's header reading and body slicing, then looks
 * up the deserializer registered for the header's message type and hands it the sliced body
 * through DeserializeUnsafe. The per-type class therefore parses only the body. The dictionary is
 * supplied by the caller and is only read here.
 */
using System;
using System.Collections.Concurrent;
using Rebex.IO;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;

namespace Rebex.Net.Tls13.HandshakeProtocol.Processors
{
	internal class HandshakeMessageDeserializerSelector : HandshakeMessageDeserializerBase<HandshakeMessageBase>
	{
		private readonly ConcurrentDictionary<HandshakeMessageType, IHandshakeMessageDeserializer> _deserializers;

		public HandshakeMessageDeserializerSelector(
			ConcurrentDictionary<HandshakeMessageType, IHandshakeMessageDeserializer> deserializers,
			ExtensionMessagesRules extensionMessagesRules) : base(extensionMessagesRules)
		{
			if (deserializers == null)
			{
				throw new ArgumentNullException(nameof(deserializers));
			}

			_deserializers = deserializers;
		}

		protected override HandshakeMessageBase DoDeserialize(IBigEndianDataReader rawData, HandshakeMessageHeader header)
		{
			IHandshakeMessageDeserializer deserializer;
			_deserializers.TryGetValue(header.MessageType, out deserializer);

			// DeserializeUnsafe bypasses the per-type class's own header and length handling,
			// which this instance's base has already done.
			return deserializer.DeserializeUnsafe(rawData, header);
		}
	}
}
