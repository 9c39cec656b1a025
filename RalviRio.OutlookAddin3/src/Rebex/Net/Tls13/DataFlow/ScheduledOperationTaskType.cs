/*
 * Tags a scheduled operation's task as none, final result or queue operation.
 */
namespace Rebex.Net.Tls13.DataFlow
{
    internal enum ScheduledOperationTaskType
    {
        None = 0,
        FinalResultTask = 1,
        QueueOperationTask = 2,
    }
}
