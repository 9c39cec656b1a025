/*
 * Notification kinds for managed workers, with fixed values 0 to 4.
 */
namespace RalviRio.Common.WorkerFramework
{
    public enum ManagedWorkerNotificationType
    {
        SetTitle = 0,
        SetCurrentFolder = 1,

        IncrementItemsProcessed = 2,
        IncrementItemsArchived = 3,

        WriteLine = 4
    }
}
