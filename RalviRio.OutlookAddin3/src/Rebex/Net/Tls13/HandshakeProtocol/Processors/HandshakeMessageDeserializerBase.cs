/*
 * Shared base for turning raw handshake bytes into message objects. ReadHeader peeks at the 4-byte
 * header (a type byte and a 24-bit length) and rewinds. deserializeData then checks that the whole
 * body is present, slices exactly the body for the subclass's DoDeserialize, stores the
 * header-plus-body bytes on the message and returns the bytes after it. Incomplete input is not an
 * error: a missing header or a short body yields a result with no message and the unconsumed
 * bytes, so the caller can try again with more data. Subclasses that carry extensions call
 * DeserializeExtensions, which checks lengths and the allowed set from ExtensionMessagesRules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rebex.IO;
using Rebex.Net.Misc;
using Rebex.Net.Tls13.AlertProtocol;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.HandshakeProtocol.Processors
{
	internal abstract class HandshakeMessageDeserializerBase<TObject> : IHandshakeMessageDeserializer
		where TObject : HandshakeMessageBase
	{
		private readonly ExtensionMessagesRules _extensionMessagesRules;

		protected HandshakeMessageDeserializerBase(ExtensionMessagesRules extensionMessagesRules)
		{
			if (extensionMessagesRules == null)
			{
				throw new ArgumentNullException(nameof(extensionMessagesRules));
			}

			_extensionMessagesRules = extensionMessagesRules;
		}

		public ExtensionMessagesRules ExtensionMessagesRules
		{
			get
			{
				return _extensionMessagesRules;
			}
		}

		/// <summary>
		/// Typed wrapper: runs the untyped Deserialize and casts a present message to TMessage. The
		/// cast throws InvalidCastException if the parsed message is of another type.
		/// </summary>
		public DeserializeHandshakeDataResult<TMessage> Deserialize<TMessage>(ArrayView<byte> rawData)
			where TMessage : HandshakeMessageBase
		{
			DeserializeHandshakeDataResult<HandshakeMessageBase> parsedObject = Deserialize(rawData);
			return new DeserializeHandshakeDataResult<TMessage>(
				parsedObject.DeserializedObject.Select(x => (TMessage)x),
				parsedObject.RemainingRawData);
		}

		/// <summary>
		/// Full path from raw bytes. ReadHeader leaves the stream at the start of the header, and
		/// DeserializeBody expects that position because it adds the 4 header bytes itself. With
		/// fewer than 4 bytes there is no header, and the result carries no message and all of the
		/// input as remaining data.
		/// </summary>
		public virtual DeserializeHandshakeDataResult<HandshakeMessageBase> Deserialize(ArrayView<byte> rawData)
		{
			IBigEndianDataReader packetStream = new PacketStream(rawData);
			DeserializeHandshakeDataResult<HandshakeMessageBase> parseHeaderResult = ReadHeader(packetStream);
			return parseHeaderResult
				.Header
				.Match(header => DeserializeBody(packetStream, header), () => createEmptyDeserializeResult(parseHeaderResult));
		}

		public virtual DeserializeHandshakeDataResult<HandshakeMessageBase> DeserializeBody(ArrayView<byte> rawData, HandshakeMessageHeader header)
		{
			if (header == null)
			{
				throw new ArgumentNullException(nameof(header));
			}

			var dataReader = new PacketStream(rawData);
			return DeserializeBody(dataReader, header);
		}

		/// <summary>
		/// The reader must be positioned at the start of the 4-byte header, not at the body.
		/// </summary>
		public virtual DeserializeHandshakeDataResult<HandshakeMessageBase> DeserializeBody(IBigEndianDataReader rawData, HandshakeMessageHeader header)
		{
			if (rawData == null)
			{
				throw new ArgumentNullException(nameof(rawData));
			}

			return deserializeData(rawData, header);
		}

		public DeserializeHandshakeDataResult<TMessage> DeserializeBody<TMessage>(
			IBigEndianDataReader rawData, HandshakeMessageHeader header) where TMessage : HandshakeMessageBase
		{
			DeserializeHandshakeDataResult<HandshakeMessageBase> parsedObject = DeserializeBody(rawData, header);
			return new DeserializeHandshakeDataResult<TMessage>(
				parsedObject.DeserializedObject.Select(x => (TMessage)x),
				parsedObject.RemainingRawData);
		}

		/// <summary>
		/// Reads only the header. The returned remaining data still begins with the header bytes
		/// because ReadHeader rewinds over them.
		/// </summary>
		public virtual DeserializeHandshakeDataResult<HandshakeMessageBase> DeserializeHeader(ArrayView<byte> rawData)
		{
			var dataReader = new PacketStream(rawData);
			return ReadHeader(dataReader);
		}

		public virtual DeserializeHandshakeDataResult<HandshakeMessageBase> DeserializeHeader(IBigEndianDataReader rawData)
		{
			return ReadHeader(rawData);
		}

		/// <summary>
		/// Calls DoDeserialize directly on the given reader, with no length check, header skip or
		/// RawData capture. The selector uses this to forward a body that its base has already
		/// sliced.
		/// </summary>
		public virtual HandshakeMessageBase DeserializeUnsafe(IBigEndianDataReader rawData, HandshakeMessageHeader header)
		{
			if (rawData == null)
			{
				throw new ArgumentNullException(nameof(rawData));
			}

			if (header == null)
			{
				throw new ArgumentNullException(nameof(header));
			}

			return DoDeserialize(rawData, header);
		}

		protected abstract TObject DoDeserialize(IBigEndianDataReader rawData, HandshakeMessageHeader header);

		protected virtual DeserializeHandshakeDataResult<HandshakeMessageBase> ReadHeader(IBigEndianDataReader rawPacketStream)
		{
			// Fewer than 4 bytes cannot hold the type byte and the 24-bit length, so no header is
			// returned and the bytes from the current position are handed back untouched.
			if (rawPacketStream.Length < 4)
			{
				ArrayView<byte> dataView = rawPacketStream.ToArrayViewFromCurrentPosition();
				return new DeserializeHandshakeDataResult<HandshakeMessageBase>(
					Optional<HandshakeMessageHeader>.None,
					dataView);
			}

			byte messageType = rawPacketStream.ReadByte();
			UInt24 contentLength = rawPacketStream.ReadUint24();
			var header = new HandshakeMessageHeader((HandshakeMessageType)messageType, contentLength);
			// Rewinds over the 4 header bytes so the returned view starts at the header, which
			// deserializeData relies on. For example, a type byte followed by 00 00 20 gives a
			// ContentLength of 32.
			rawPacketStream.Position -= 4;
			ArrayView<byte> rawData = rawPacketStream.ToArrayViewFromCurrentPosition();

			return new DeserializeHandshakeDataResult<HandshakeMessageBase>(header, rawData);
		}

		/// <summary>
		/// Reads a TLS extension vector: a 2-byte total length, then entries made of a 2-byte type,
		/// a 2-byte content length and the content. A reader already at its end means the vector is
		/// absent, and an empty array is returned.
		/// </summary>
		protected virtual ArrayView<Extension> DeserializeExtensions(IBigEndianDataReader rawData, HandshakeMessageHeader parentMessageHeader)
		{
			if (rawData.IsPositionAtEnd())
			{
				return ArrayView<Extension>.Empty;
			}

			ushort extensionsLength = rawData
				.ReadUInt16(); // extensions vector (1-3 bytes inside larger structs like certificate)

			// +2 ... minimum extension length (Tls13Constants.Tls13ExtensionSizeMinBytes omitted)
			if (extensionsLength > rawData.Length)
			{
				// invalid length
				throw new Tls13SyntaxException("Deserializer - invalid length of the extensions.");
			}

			// lengthSoFar counts bytes used inside the vector. Each entry adds 4 for its type and
			// length fields and then its content length, and going past extensionsLength at either
			// step is a syntax error. Example: with extensionsLength 10 and one entry of content
			// length 6, the count goes to 4 and then 10, and the loop ends exactly; a content
			// length of 7 reaches 11 and throws.
			int lengthSoFar = 0;
			var extensions = new List<Extension>();
			while (lengthSoFar < extensionsLength)
			{
				// Tls13Constants.Tls13ExtensionSizeMinBytes
				lengthSoFar += 4;

				if (lengthSoFar > extensionsLength)
				{
					// invalid length of extensions
					throw new Tls13SyntaxException("Deserializer - invalid length of the extensions.");
				}

				var extensionType = (ExtensionType)rawData.ReadUInt16();

				// ServerHello skips the allowed-set check. For other messages, a defined extension
				// not listed for the message type raises a semantic error, while unknown codes
				// pass.
				if (parentMessageHeader.MessageType != HandshakeMessageType.ServerHello && // omitted length for ServerHello : https://datatracker.ietf.org/doc/html/rfc8446#section-4.2
					! this.ExtensionMessagesRules.IsExtensionAllowedForMessage(parentMessageHeader, extensionType))
				{
					throw new Tls13SemanticException($"Deserializer - unexpected extension in message. {extensionType}");
				}

				var extensionContentLength = rawData.ReadUInt16();
				lengthSoFar += extensionContentLength;

				if (lengthSoFar > extensionsLength)
				{
					// invalid length
					throw new Tls13SyntaxException("Deserializer - invalid length of the extensions.");
				}

				// Steps back over the 2-byte length, so the slice given to Extension.Create is the
				// length field followed by the content, 2 + extensionContentLength bytes in all.
				// The type code is passed separately.
				rawData.Position -= 2;
				ArrayView<byte> data = rawData.SafeReadData(2 + extensionContentLength);


				// Extension.Create receives the parent message type as well as the type code and
				// the bytes.
				Extension extension = Extension.Create(extensionType, data, parentMessageHeader.MessageType);
				extensions.Add(extension);
			}

			return extensions.ToArray();
		}

		private static DeserializeHandshakeDataResult<HandshakeMessageBase> createEmptyDeserializeResult(DeserializeHandshakeDataResult<HandshakeMessageBase> parseHeaderResult)
		{
			return new DeserializeHandshakeDataResult<HandshakeMessageBase>(Optional<HandshakeMessageBase>.None, parseHeaderResult.RemainingRawData);
		}

		private DeserializeHandshakeDataResult<HandshakeMessageBase> deserializeData(
			IBigEndianDataReader packetStream,
			HandshakeMessageHeader header)
		{
			// Marks the start of the header so RawData can later cover header and body together.
			int originalPosition = packetStream.Position;

			int contentStartPosition = packetStream.Position + 4;
			// The body is incomplete, for example ContentLength 32 with only 20 bytes after the
			// header.
			if ((packetStream.Length - contentStartPosition) < (int)header.ContentLength)
			{
				// doesn't have enough data to parse the message content
				if (header.RequiredAlignWithRecordBoundary)
				{
					throw new Tls13HandshakeException(
						"Handshake messages MUST NOT span key changes.",
						alert: new Alert(AlertLevel.Fatal, AlertDescription.UnexpectedMessage));
				}

				return new DeserializeHandshakeDataResult<HandshakeMessageBase>(
					header,
					packetStream.ToArrayViewFromCurrentPosition());
			}

			ArrayView<byte> rawData = packetStream.ToArrayViewFromCurrentPosition();
			// The subclass reader is limited to exactly the body, so it cannot read past the
			// message into the next one.
			var messageDataReader = new PacketStream(rawData.Slice(4, (int)header.ContentLength));

			TObject parsedObject = DoDeserialize(messageDataReader, header);
			// endPosition is the full message size, header plus body. RawData is set to those
			// bytes starting at originalPosition, and the remaining data is everything after them.
			var endPosition = (int)header.ContentLength + 4;
			((HandshakeMessageBase)parsedObject).RawData = packetStream.GetBufferView().Slice(originalPosition, endPosition).ToArray();

			var parsedMessage = (Optional<HandshakeMessageBase>)((HandshakeMessageBase)parsedObject);

			return new DeserializeHandshakeDataResult<HandshakeMessageBase>(
				parsedMessage,
				packetStream.ToArrayViewFromCurrentPosition().Slice(endPosition));
		}
	}
}
