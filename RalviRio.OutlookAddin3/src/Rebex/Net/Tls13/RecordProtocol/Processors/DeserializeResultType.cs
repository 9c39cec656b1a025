/*
 * Outcome of deserializing a record: invalid, a full record, a fragment, or empty.
 */
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Utils;

namespace Rebex.Net.Tls13.RecordProtocol.Processors
{
    internal enum DeserializeResultType
    {
        Invalid = 0,
        FullRecord = 1,
        Fragment,
        Empty,
    }
}
