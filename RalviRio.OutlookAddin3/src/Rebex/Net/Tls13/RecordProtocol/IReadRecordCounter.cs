/*
 * Extends the read statistics with an increment that returns an unsigned 64-bit count.
 */
namespace Rebex.Net.Tls13.RecordProtocol
{
    internal interface IReadRecordCounter : IReadRecordStatistics
    {
        ulong IncrementReadRecordsCount();
    }
}
