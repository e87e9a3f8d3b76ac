namespace pelletro
{
    using System.Runtime.ExceptionServices;
    using System.Threading.Tasks;

    internal static class TaskFaults
    {
        /// <summary>
        /// Throws the first error of a faulted task, with its own stack trace; any other task is
        /// left alone.
        /// </summary>
        public static void ThrowIfFaulted(this Task task)
        {
            if (task.IsFaulted)
            {
                ExceptionDispatchInfo.Capture(task.Exception.InnerException).Throw();
            }
        }
    }
}
