namespace pelletro
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;

    /// <summary>
    /// Awaiting, waiting on and continuing WorkTask objects.
    /// </summary>
    internal static class WorkTaskHelpers
    {
        public static ConfiguredWorkTaskAwaitable ConfigureAwait(WorkTask task, bool continueOnCapturedContext)
        {
            return new ConfiguredWorkTaskAwaitable(task, continueOnCapturedContext);
        }

        public static ConfiguredWorkTaskAwaitable<T> ConfigureAwait<T>(WorkTask<T> task, bool continueOnCapturedContext)
        {
            return new ConfiguredWorkTaskAwaitable<T>(task, continueOnCapturedContext);
        }

        /// <summary>
        /// Lets the await keyword take a configured task.
        /// </summary>
        public static Awaiter<T> GetAwaiter<T>(this ConfiguredWorkTaskAwaitable<T> awaitable)
        {
            return new Awaiter<T>(awaitable);
        }

        /// <summary>
        /// Waits for the task, then throws the first error of a faulted task (with its own stack
        /// trace) or WorkTaskCanceledException for a canceled one; a completed task returns quietly.
        /// </summary>
        public static void WaitAndUnwrapException(WorkTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            if (!task.IsCompleted)
            {
                ((IAsyncResult)task).AsyncWaitHandle.WaitOne();
            }

            if (task.IsFaulted)
            {
                ExceptionDispatchInfo.Capture(task.Error.InnerException).Throw();
            }

            if (task.IsCanceled)
            {
                throw new WorkTaskCanceledException();
            }
        }

        public static T WaitAndUnwrapResult<T>(WorkTask<T> task)
        {
            WaitAndUnwrapException(task);
            return task.Result;
        }

        /// <summary>
        /// Ends an asynchronous call: the same outcome as WaitAndUnwrapException.
        /// </summary>
        public static void End(WorkTask task)
        {
            WaitAndUnwrapException(task);
        }

        public static WorkTask ContinueWith(WorkTask task, Action<WorkTask> continuation)
        {
            return task.ContinueWith(continuation);
        }

        public static WorkTask<T> ContinueWith<T>(WorkTask task, Func<WorkTask, T> continuation)
        {
            return task.ContinueWith<T>(continuation);
        }

        public static WorkTask ContinueWith(WorkTask task, Action<WorkTask, object> continuation, object state)
        {
            return task.ContinueWith(continuation, state);
        }

        internal struct Awaiter<T> : INotifyCompletion
        {
            private readonly ConfiguredWorkTaskAwaitable<T> awaitable;

            internal Awaiter(ConfiguredWorkTaskAwaitable<T> awaitable)
            {
                this.awaitable = awaitable;
            }

            public bool IsCompleted
            {
                get { return awaitable.IsCompleted; }
            }

            public void OnCompleted(Action continuation)
            {
                awaitable.OnCompleted(continuation);
            }

            public T GetResult()
            {
                return awaitable.GetResult();
            }
        }
    }
}
