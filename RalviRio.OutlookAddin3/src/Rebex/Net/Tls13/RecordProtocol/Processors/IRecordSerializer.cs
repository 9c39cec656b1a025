using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.HandshakeProtocol;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.RecordProtocol.Processors
{
    /// <summary>
    /// Serializes atomically to records.
    /// For testing or e.g. ClientHello before shared secret has yet been generated, record will not encrypt (encryption provider will be null) and payloadInput will end as final payload.
    /// In this case HeaderRecordLengthPlaceHolder and EncryptPlaceHolder are left blank to be set later on.
    /// In primary usage, HeaderRecordLengthPlaceHolder and EncryptPlaceHolder will be used; also EncryptionProvider must be != null.
    /// </summary>
    internal interface IRecordSerializer
    {
       
        /// <summary>
        /// Serializes record for handshake - uses protocol version for record (TLS 1.2)
        /// </summary>
        /// <param name="rawData">Raw memory block to write to stream</param>
        /// <param name="contentType">Content type of the stream</param>
        /// <param name="encryptor">Encryption provider, can be null</param>
        /// <returns>Operation result. False when stream too small</returns>
        Tls13Result<SerializeRecordResult> Serialize(ArrayView<byte> rawData, ContentType contentType, Optional<IAeadEncryptor> encryptor, IWriteRecordCounter writeRecordCounter);

        /// <summary>
        /// Serializes record for handshake
        /// </summary>
        /// <param name="rawData">Raw memory block to write to stream</param>
        /// <param name="contentType">Content type of the stream</param>
        /// <param name="protocolVersionForRecords">use TLS1.0 or TLS1.2</param>
        /// <param name="encryptor">Encryption provider, can be null</param>
        /// <returns>Operation result. False when stream too small</returns>
        Tls13Result<SerializeRecordResult> Serialize(ArrayView<byte> rawData, ContentType contentType, ProtocolVersion protocolVersionForRecords, Optional<IAeadEncryptor> encryptor, IWriteRecordCounter writeRecordCounter);
    }
}
