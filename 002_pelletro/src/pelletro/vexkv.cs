namespace pelletro
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;

    /// <summary>
    /// Awaiting, waiting on and continuing WorkTask objects.
    /// </summary>
    internal static class vexkv
    {
        public static jjukb ebdzi(WorkTask task, bool continueOnCapturedContext)
        {
            return new jjukb(task, continueOnCapturedContext);
        }

        public static ihyld<T> gugey<T>(dpnks<T> task, bool continueOnCapturedContext)
        {
            return new ihyld<T>(task, continueOnCapturedContext);
        }

        /// <summary>
        /// Lets the await keyword take a configured task.
        /// </summary>
        public static Awaiter<T> GetAwaiter<T>(this ihyld<T> awaitable)
        {
            return new Awaiter<T>(awaitable);
        }

        /// <summary>
        /// Waits for the task, then throws the first error of a faulted task (with its own stack
        /// trace) or pgfiv for a canceled one; a completed task returns quietly.
        /// </summary>
        public static void gndpz(WorkTask task)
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
                throw new pgfiv();
            }
        }

        public static T mnmow<T>(dpnks<T> task)
        {
            gndpz(task);
            return task.rdlze;
        }

        /// <summary>
        /// Ends an asynchronous call: the same outcome as gndpz.
        /// </summary>
        public static void csxcx(WorkTask task)
        {
            gndpz(task);
        }

        public static WorkTask zhfgj(WorkTask task, Action<WorkTask> continuation)
        {
            return task.ContinueWith(continuation);
        }

        public static dpnks<T> ujjvi<T>(WorkTask task, Func<WorkTask, T> continuation)
        {
            return task.ContinueWith<T>(continuation);
        }

        public static WorkTask sskco(WorkTask task, Action<WorkTask, object> continuation, object state)
        {
            return task.ContinueWith(continuation, state);
        }

        internal struct Awaiter<T> : INotifyCompletion
        {
            private readonly ihyld<T> awaitable;

            internal Awaiter(ihyld<T> awaitable)
            {
                this.awaitable = awaitable;
            }

            public bool IsCompleted
            {
                get { return awaitable.uybis; }
            }

            public void OnCompleted(Action continuation)
            {
                awaitable.xesyt(continuation);
            }

            public T GetResult()
            {
                return awaitable.qlrry();
            }
        }
    }
}
