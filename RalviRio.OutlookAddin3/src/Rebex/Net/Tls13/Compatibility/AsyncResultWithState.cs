/*
 * Wraps a Task as an IAsyncResult that also carries a caller-supplied state object, which
 * AsyncState returns. Completion, the wait handle and the synchronous-completion flag all come
 * from the wrapped task, and the Task property exposes that task.
 */
namespace Rebex.Net.Tls13.Compatibility
{
  using System;
  using System.Threading;
  using System.Threading.Tasks;

  internal class AsyncResultWithState : IAsyncResult
  {
    private readonly IAsyncResult _taskAsyncResult;
    private readonly Task _task;
    private readonly object _state;

    /// <summary>
    /// A null task throws, while state may be null. Task implements IAsyncResult, so the same task
    /// also fills the IAsyncResult field.
    /// </summary>
    public AsyncResultWithState(Task task, object state)
    {
      if (task == null)
        throw new ArgumentNullException("task");

      _task = task;
      _state = state;
      _taskAsyncResult = task;
    }


    public bool IsCompleted
    {
      get { return _taskAsyncResult.IsCompleted; }
    }

    public WaitHandle AsyncWaitHandle
    {
      get { return _taskAsyncResult.AsyncWaitHandle; }
    }

    public object AsyncState
    {
      get { return _state; }
    }

    public bool CompletedSynchronously
    {
      get { return _taskAsyncResult.CompletedSynchronously; }
    }

    public Task Task
    {
      get { return _task; }
    }
  }
}
