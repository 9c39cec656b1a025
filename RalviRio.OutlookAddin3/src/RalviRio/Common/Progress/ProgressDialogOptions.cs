using System;

namespace RalviRio.Common.Progress
{
    /// <summary>
    /// How ProgressDialog runs its method: Threadsafe runs it on a worker thread instead of the UI
    /// thread; FakeCancellable lets the Cancel button close the dialog at once, leaving the worker
    /// to finish on its own.
    /// </summary>
    [Flags]
    internal enum ProgressDialogOptions
    {
        None = 0,
        Threadsafe = 1,
        FakeCancellable = 2,
    }
}
