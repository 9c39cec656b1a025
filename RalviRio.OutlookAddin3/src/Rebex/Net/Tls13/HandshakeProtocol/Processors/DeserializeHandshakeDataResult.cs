namespace Rebex.Net.Tls13.HandshakeProtocol.Processors {
    using Rebex.Net.Tls13.HandshakeProtocol.Messages;
    using Rebex.Utils;
    using Rebex.Utils.Functional;

    /// <summary>
    ///     Record-wrapper class containing results of handshake record deserialization.
    /// </summary>
    /// <remarks>
    ///     Deserialized handshake object and unconsumed raw data are provided.
    /// </remarks>
    /// <typeparam name="TObject">
    ///     Type of deserialized handshake object(type of deserialized message).
    /// </typeparam>
    internal class DeserializeHandshakeDataResult<TObject> where TObject : HandshakeMessageBase {
        public DeserializeHandshakeDataResult(
            Optional<TObject> deserializedObject,
            ArrayView<byte> remainingRawData
        ) {
            deserializedObject = deserializedObject ?? Optional<TObject>.None;

            DeserializedObject = deserializedObject;
            Header = deserializedObject.Select(o => o.Header);
            RemainingRawData = remainingRawData;
        }

        public DeserializeHandshakeDataResult(
            Optional<HandshakeMessageHeader> deserializedHeader,
            ArrayView<byte> remainingRawData
        ) {
            deserializedHeader = deserializedHeader ?? Optional<HandshakeMessageHeader>.None;

            Header = deserializedHeader;
            DeserializedObject = Optional<TObject>.None;
            RemainingRawData = remainingRawData;
        }

        public Optional<HandshakeMessageHeader> Header { get; private set; }

        public Optional<TObject> DeserializedObject { get; private set; }

        public ArrayView<byte> RemainingRawData { get; private set; }
    }
}
