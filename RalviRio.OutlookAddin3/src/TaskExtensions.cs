internal static class TaskExtensions {
    /// <summary>
    /// Awaiting on a thread-pool thread keeps a captured synchronization context out of the
    /// continuation, so blocking here cannot deadlock on it.
    /// </summary>
    public static void RunSyncContextFree( this System.Threading.Tasks.Task task ) {
        System.Threading.Tasks.Task.Run( () => task ).GetAwaiter().GetResult();
    }

    public static T RunSyncContextFree<T>( this System.Threading.Tasks.Task<T> task ) {
        return System.Threading.Tasks.Task.Run( () => task ).GetAwaiter().GetResult();
    }
}
