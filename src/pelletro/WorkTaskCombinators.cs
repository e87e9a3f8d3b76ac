namespace pelletro
{
    using System;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Builds finished tasks and tasks that wait for several others.
    /// </summary>
    internal static class WorkTaskCombinators
    {
        /// <summary>
        /// A task that has already run to completion, shared by every caller.
        /// </summary>
        public static readonly WorkTask CompletedTask = FromResult(VoidResult.Value);

        /// <summary>
        /// Makes sure the shared tasks above exist.
        /// </summary>
        public static void EnsureInitialized()
        {
            GC.KeepAlive(CompletedTask);
        }

        public static WorkTask<T> FromResult<T>(T result)
        {
            WorkTaskCompletionSource<T> completion = new WorkTaskCompletionSource<T>();
            completion.SetResult(result);
            return completion.Task;
        }

        /// <summary>
        /// Finishes when every task has finished: faulted with all their errors if any faulted,
        /// else canceled if any was canceled, else completed.
        /// </summary>
        public static WorkTask WhenAll(WorkTask[] tasks)
        {
            WorkTask[] copy = CheckTasks(tasks);
            WorkTaskCompletionSource<VoidResult> completion = new WorkTaskCompletionSource<VoidResult>();
            int remaining = copy.Length;
            if (remaining == 0)
            {
                completion.SetResult(VoidResult.Value);
                return completion.Task;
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
                        completion.SetExceptions(copy.Where(t => t.IsFaulted).SelectMany(t => t.Error.InnerExceptions).ToArray());
                    }
                    else if (copy.Any(t => t.IsCanceled))
                    {
                        completion.SetCanceled();
                    }
                    else
                    {
                        completion.SetResult(VoidResult.Value);
                    }
                });
            }

            return completion.Task;
        }

        /// <summary>
        /// Finishes with the first of the tasks to finish, whatever its outcome.
        /// </summary>
        public static WorkTask<WorkTask> WhenAny(WorkTask[] tasks)
        {
            WorkTask[] copy = CheckTasks(tasks);
            if (copy.Length == 0)
            {
                throw new ArgumentException("The tasks array is empty.", "tasks");
            }

            WorkTaskCompletionSource<WorkTask> completion = new WorkTaskCompletionSource<WorkTask>();
            foreach (WorkTask task in copy)
            {
                task.ContinueWith(finished => completion.TrySetResult(finished));
            }

            return completion.Task;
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
