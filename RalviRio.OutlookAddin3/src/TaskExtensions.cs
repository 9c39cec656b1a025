internal static class TaskExtensions {
    /// <summary>
    /// Waits on a thread-pool thread, but the task was already started by the caller: an await in
    /// it that captured the caller's synchronization context still posts its continuation there,
    /// so blocking that context's thread here deadlocks unless the task's awaits do not capture it
    /// (ConfigureAwait(false)) or the task was started off that thread.
    /// </summary>
    public static void RunSyncContextFree( this System.Threading.Tasks.Task task ) {
        System.Threading.Tasks.Task.Run( () => task ).GetAwaiter().GetResult();
    }

    public static T RunSyncContextFree<T>( this System.Threading.Tasks.Task<T> task ) {
        return System.Threading.Tasks.Task.Run( () => task ).GetAwaiter().GetResult();
    }
}
