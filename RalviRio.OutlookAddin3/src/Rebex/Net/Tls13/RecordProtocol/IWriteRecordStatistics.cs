/*
 * Exposes how many records have been written, as an unsigned 64-bit count.
 */
namespace Rebex.Net.Tls13.RecordProtocol
{
    internal interface IWriteRecordStatistics
    {
        ulong WriteRecordsCount { get; }
    }
}
