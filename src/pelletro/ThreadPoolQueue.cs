namespace pelletro
{
    using System.Threading;

    /// <summary>
    /// Queues work items on the background thread pool.
    /// </summary>
    internal static class ThreadPoolQueue
    {
        public static void QueueWorkItem(WaitCallback callback, object state)
        {
            ThreadPool.QueueUserWorkItem(callback, state);
        }

        public static void QueueWorkItem(WaitCallback callback)
        {
            ThreadPool.QueueUserWorkItem(callback);
        }
    }
}
