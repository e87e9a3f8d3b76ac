/*
 * Runs queued work on one dedicated background thread, one task at a time. TryStart claims the
 * empty task slot atomically and signals the thread. Run then executes the task, swallows any
 * exception, clears the slot and calls onTaskFinished on the worker thread. TryStop without force
 * first fills an empty slot with a no-op, so a busy worker refuses to stop; with force it skips
 * that check and may abort the thread.
 */
using System;
using System.Threading;

namespace pelletro
{
    /// <summary>
    ///     工作线程。
    /// </summary>
    internal class WorkerThread
    {
        private readonly Thread worker;
        private readonly AutoResetEvent awake;
        /// <summary>
        /// Volatile so Run, on the worker thread, sees the flag that TryStop sets from another
        /// thread.
        /// </summary>
        private volatile bool disposed;
        private Action task;
        private readonly Action onTaskFinished;
        /// <summary>
        /// One shared no-op, created on first use; it serves only as a placeholder that marks the
        /// slot as taken.
        /// </summary>
        private static Action dummyTask;

        /// <summary>
        ///     初始化 WorkerThread 类的新实例。
        /// </summary>
        /// <param name="onTaskFinished">任务完成时的回调。</param>
        public WorkerThread (Action onTaskFinished)
        {
            awake = new AutoResetEvent(false);
            if (onTaskFinished == null)
            {
                throw new ArgumentNullException("onTaskFinished");
            }

            this.onTaskFinished = onTaskFinished;

            worker = new Thread(Run);
            worker.IsBackground = true;
            worker.Start();
        }

        /// <summary>
        ///     尝试以指定的任务启动工作线程。
        /// </summary>
        /// <param name="task">任务。</param>
        /// <returns>如果实例正在处理其他的任务则返回 false，否则返回 true。</returns>
        public bool TryStart (Action task)
        {
            CheckDisposed();
            while (true)
            {
                // Stores the task only if the slot is null; any other value means the slot is busy
                // or reserved for stopping.
                var old = Interlocked.CompareExchange(ref this.task, task, null);
                if (old != null)
                {
                    return false;
                }

                awake.Set();
                break;
            }

            return true;
        }

        /// <summary>
        ///     尝试停止工作线程。
        /// </summary>
        /// <param name="forceAbort">强制中断工作线程。强制中断可能导致非预期行为。</param>
        /// <returns>如果不强制中断并且实例正在处理其他任务则返回 false，否则返回 true。</returns>
        public bool TryStop (bool forceAbort)
        {
            while (!disposed)
            {
                if (!forceAbort)
                {
                    if (dummyTask == null)
                    {
                        dummyTask = () =>
                        {
                        };
                    }

                    // The no-op fills the empty slot so no TryStart call can claim this worker while
                    // it stops. A busy worker returns false instead.
                    Action action = dummyTask;
                    var old = Interlocked.CompareExchange(ref task, action, null);
                    if (old != null)
                    {
                        return false;
                    }
                }

                disposed = true;
                awake.Set();
                // Abort is skipped when the worker is stopping itself from its own thread.
                if (forceAbort && worker != Thread.CurrentThread)
                {
                    worker.Abort();
                }

                break;
            }

            return true;
        }

        private void CheckDisposed ()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(string.Empty);
            }
        }

        private void Run ()
        {
            while (true)
            {
                awake.WaitOne();
                // Comparing null with null reads the slot atomically without changing it.
                var action = Interlocked.CompareExchange(ref task, null, null);
                if (action != null)
                {
                    try
                    {
                        action();
                    }
                    catch
                    {
                    }
                }

                // Checked after the task runs, so a stop placeholder runs and the loop exits
                // without calling onTaskFinished.
                if (disposed)
                {
                    return;
                }


                // The slot is cleared before the callback, so the callback can hand this same
                // worker its next task.
                task = null;
                onTaskFinished();
            }
        }
    }
}
