namespace pelletro
{
    using System.Threading;

    /// <summary>
    /// Queues work items on the background thread pool.
    /// </summary>
    internal static class phwtw
    {
        public static void kcgrm(WaitCallback callback, object state)
        {
            ThreadPool.QueueUserWorkItem(callback, state);
        }

        public static void pvpmr(WaitCallback callback)
        {
            ThreadPool.QueueUserWorkItem(callback);
        }
    }
}
