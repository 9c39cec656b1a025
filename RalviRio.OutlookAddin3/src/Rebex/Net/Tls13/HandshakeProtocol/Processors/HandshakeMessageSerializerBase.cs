/*
 * Base for writing a handshake message. Serialize rejects null and any object whose runtime type
 * is not exactly TMessage, so a subclass is rejected too. It then writes the 4-byte header from
 * obj.Header and lets the subclass append the body. ContentLength is written as stored and not
 * recomputed from the body, so it must already match what DoSerialize writes.
 */
using System;
using Rebex.IO;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Processors
{
	internal abstract class HandshakeMessageSerializerBase<TMessage> : IHandshakeMessageSerializer where TMessage : HandshakeMessageBase
	{
		public ArrayView<byte> Serialize(HandshakeMessageBase obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException(nameof(obj));
			}

			if (obj.GetType() != typeof(TMessage))
			{
				throw new ArgumentException(nameof(obj));
			}

			var packetStream = new PacketStream();
			WriteHeader(packetStream, obj.Header);

			var message = (TMessage)obj;
			DoSerialize(packetStream, message);

			return packetStream.ToArray();
		}

		protected abstract void DoSerialize(PacketStream packetStream, TMessage message);

		protected virtual void WriteHeader(PacketStream packetStream, HandshakeMessageHeader header)
		{
			packetStream.Write((byte)header.MessageType);
			packetStream.WriteUint24(header.ContentLength);
		}

		/// <summary>
		/// Writes the 2-byte total extension length reported by the owner, then each extension in
		/// order through its own ToTlsStream.
		/// </summary>
		protected virtual void SerializeExtensions(PacketStream packetStream, IHandshakeExtensionsOwner extensionsOwner)
		{
			if (packetStream == null)
			{
				throw new ArgumentNullException(nameof(packetStream));
			}

			if (extensionsOwner == null)
			{
				throw new ArgumentNullException(nameof(extensionsOwner));
			}

			int extensionTotalSize = extensionsOwner.GetExtensionsTlsVectorLength();
			packetStream.Write((ushort)extensionTotalSize);

			extensionsOwner
				.Extensions
				.Run(@extension => { @extension.ToTlsStream(packetStream); });
		}
	}
}
