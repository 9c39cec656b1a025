using Rebex.Net.Tls13.CryptoServices;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.RecordProtocol.Processors
{
    internal interface IRecordDeserializer
    {
        /// <summary>
        /// Reads record from stream and decrypts it. When the stream does not contain full record readyToResume is false.
        /// </summary>
        Tls13Result<DeserializeRecordResult> Deserialize(ArrayView<byte> rawData, Optional<RecordHeader> recordHeader, Optional<IAeadDecryptor> decryptor, IReadRecordCounter readRecordCounter);
    }
}
