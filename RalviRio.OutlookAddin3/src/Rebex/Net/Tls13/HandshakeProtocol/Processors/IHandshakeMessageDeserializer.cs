/*
 * Parses handshake messages from raw bytes or a big-endian reader, either whole, header only, or
 * body only given an already parsed header. Generic overloads narrow the result to a specific
 * message class. Every method returns a DeserializeHandshakeDataResult except DeserializeUnsafe,
 * which returns the message directly.
 */
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.IO;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Processors
{
    internal interface IHandshakeMessageDeserializer
    {
        /// <summary>
        /// The type parameter must be a HandshakeMessageBase subtype, so the result comes back
        /// already typed.
        /// </summary>
        DeserializeHandshakeDataResult<TMessage> Deserialize<TMessage>(ArrayView<byte> rawData) where TMessage : HandshakeMessageBase;
        DeserializeHandshakeDataResult<HandshakeMessageBase> Deserialize(ArrayView<byte> rawData);
        DeserializeHandshakeDataResult<HandshakeMessageBase> DeserializeBody(ArrayView<byte> rawData, HandshakeMessageHeader header);
        /// <summary>
        /// Reader-based overloads let a caller continue from a position already consumed by a
        /// header parse.
        /// </summary>
        DeserializeHandshakeDataResult<HandshakeMessageBase> DeserializeBody(IBigEndianDataReader rawData, HandshakeMessageHeader header);
        DeserializeHandshakeDataResult<TMessage> DeserializeBody<TMessage>(IBigEndianDataReader rawData, HandshakeMessageHeader header) where TMessage: HandshakeMessageBase;
        DeserializeHandshakeDataResult<HandshakeMessageBase> DeserializeHeader(ArrayView<byte> rawData);
        DeserializeHandshakeDataResult<HandshakeMessageBase> DeserializeHeader(IBigEndianDataReader rawData);

        /// <summary>
        /// Use only when rawData does not contain handshake message header
        /// </summary>
        HandshakeMessageBase DeserializeUnsafe(IBigEndianDataReader rawData, HandshakeMessageHeader header);
    }
}
