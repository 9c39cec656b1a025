/*
 * Final status of a worker run. Each status has an explicit number and a camel-case StringValue.
 * None is 0, so it is the default for an unset status.
 */
namespace RalviRio.Common.WorkerFramework
{
  public enum WorkerResultStatus
  {
    [StringValue("none")]
    None = 0,
    [StringValue("succeeded")]
    Succeeded = 1,
    [StringValue("failed")]
    Failed = 2,
    [StringValue("cancelled")]
    Cancelled = 3,
    [StringValue("disconnected")]
    Disconnected = 4,
    [StringValue("threadAbort")]
    ThreadAbort = 5,
    [StringValue("completedWithErrors")]
    CompletedWithErrors = 6,
    [StringValue("completedWithWarnings")]
    CompletedWithWarnings = 7,
  }
}
