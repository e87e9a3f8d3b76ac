namespace pelletro
{
    using System;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Builds finished tasks and tasks that wait for several others.
    /// </summary>
    internal static class fmekz
    {
        /// <summary>
        /// A task that has already run to completion, shared by every caller.
        /// </summary>
        public static readonly WorkTask rjuwi = azici(xgzzo.sndti);

        /// <summary>
        /// Makes sure the shared tasks above exist.
        /// </summary>
        public static void psaey()
        {
            GC.KeepAlive(rjuwi);
        }

        public static dpnks<T> azici<T>(T result)
        {
            flkks<T> completion = new flkks<T>();
            completion.sdbte(result);
            return completion.nbmcb;
        }

        /// <summary>
        /// Finishes when every task has finished: faulted with all their errors if any faulted,
        /// else canceled if any was canceled, else completed.
        /// </summary>
        public static WorkTask mvyjp(WorkTask[] tasks)
        {
            WorkTask[] copy = CheckTasks(tasks);
            flkks<xgzzo> completion = new flkks<xgzzo>();
            int remaining = copy.Length;
            if (remaining == 0)
            {
                completion.sdbte(xgzzo.sndti);
                return completion.nbmcb;
            }

            foreach (WorkTask task in copy)
            {
                task.ContinueWith(finished =>
                {
                    if (Interlocked.Decrement(ref remaining) != 0)
                    {
                        return;
                    }

                    if (copy.Any(t => t.IsFaulted))
                    {
                        completion.yfhnl(copy.Where(t => t.IsFaulted).SelectMany(t => t.Error.InnerExceptions).ToArray());
                    }
                    else if (copy.Any(t => t.IsCanceled))
                    {
                        completion.otymt();
                    }
                    else
                    {
                        completion.sdbte(xgzzo.sndti);
                    }
                });
            }

            return completion.nbmcb;
        }

        /// <summary>
        /// Finishes with the first of the tasks to finish, whatever its outcome.
        /// </summary>
        public static dpnks<WorkTask> ymdxb(WorkTask[] tasks)
        {
            WorkTask[] copy = CheckTasks(tasks);
            if (copy.Length == 0)
            {
                throw new ArgumentException("The tasks array is empty.", "tasks");
            }

            flkks<WorkTask> completion = new flkks<WorkTask>();
            foreach (WorkTask task in copy)
            {
                task.ContinueWith(finished => completion.gipuf(finished));
            }

            return completion.nbmcb;
        }

        private static WorkTask[] CheckTasks(WorkTask[] tasks)
        {
            if (tasks == null)
            {
                throw new ArgumentNullException("tasks");
            }

            WorkTask[] copy = (WorkTask[])tasks.Clone();
            if (Array.IndexOf(copy, null) >= 0)
            {
                throw new ArgumentException("The tasks array contains a null element.", "tasks");
            }

            return copy;
        }
    }
}
