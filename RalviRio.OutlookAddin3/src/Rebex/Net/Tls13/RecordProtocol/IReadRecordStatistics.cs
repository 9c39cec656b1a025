/*
 * Exposes how many records have been read, as an unsigned 64-bit count.
 */
namespace Rebex.Net.Tls13.RecordProtocol
{
    internal interface IReadRecordStatistics
    {
        ulong ReadRecordsCount { get; }
    }
}
