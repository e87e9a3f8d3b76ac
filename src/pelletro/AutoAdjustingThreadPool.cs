using System;
using System.Collections.Generic;
using System.Linq;

namespace pelletro
{
    /// <summary>
    ///     自动调节线程数的线程池。
    /// </summary>
    internal class AutoAdjustingThreadPool : IDisposable
    {
        private const int DefaultMaxThreads = 10;

        private readonly List<WorkerThread> threads;
        private readonly Queue<Action> waitlist;
        private int maxThreads;
        private int minThreads;

        /// <summary>
        ///     初始化 AutoAdjustingThreadPool 类的新实例。
        /// </summary>
        public AutoAdjustingThreadPool ()
        {
            // minThreads starts at 0, so this Adjust call starts no threads.
            threads = new List<WorkerThread>(DefaultMaxThreads);
            waitlist = new Queue<Action>();
            maxThreads = DefaultMaxThreads;
            Adjust();
        }

        /// <summary>
        ///     设置池中的线程数上限。
        /// </summary>
        public int MaxThreads
        {
            get
            {
                return maxThreads;
            }

            set
            {
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException();
                }

                // Lowering the upper limit below minThreads pulls minThreads down too, keeping
                // minThreads <= maxThreads.
                if (value < minThreads)
                {
                    minThreads = value;
                }

                maxThreads = value;

                Adjust();
            }
        }

        /// <summary>
        ///     设置池中的线程数下限。
        /// </summary>
        public int MinThreads
        {
            get
            {
                return minThreads;
            }

            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException();
                }

                // Raising the lower limit above maxThreads raises maxThreads too.
                if (value > maxThreads)
                {
                    maxThreads = value;
                }

                minThreads = value;

                Adjust();
            }
        }

        /// <summary>
        ///     获取排队的任务数。
        /// </summary>
        public int QueuedTaskCount
        {
            get
            {
                // The threads lock also guards waitlist.
                lock (threads)
                {
                    return waitlist.Count;
                }
            }
        }

        /// <summary>
        ///     销毁资源。
        /// </summary>
        public void Dispose ()
        {
            // With both limits at 0, Adjust stops every worker: idle ones through TryStop(false),
            // the rest through TryStop(true).
            minThreads = 0;
            maxThreads = 0;
            Adjust();
        }

        /// <summary>
        ///     调节线程池中的线程数。
        /// </summary>
        private void Adjust ()
        {
            lock (threads)
            {
                // This is negative or zero when the pool already has minThreads or more, and then
                // the add loop does nothing.
                var newCount = minThreads - threads.Count;

                // Increase init thread, and reactivate.
                for (var i = 0; i < newCount; i++)
                {
                    threads.Add(new WorkerThread(React));
                }

                if (newCount > 0)
                {
                    // Gives queued tasks to the newly added idle workers.
                    React();
                }

                // Reduce thread count to MaxThreads at maximum.
                for (var i = threads.Count - 1; i >= 0; i--)
                {
                    if (threads.Count <= maxThreads)
                    {
                        break;
                    }

                    var thread = threads [i];
                    if (thread.TryStop(false))
                    {
                        threads.RemoveAt(i);
                    }
                }

                // Force the remaining threads above MaxThreads to stop.
                for (var i = threads.Count - 1; i >= maxThreads; i--)
                {
                    var thread = threads [i];
                    thread.TryStop(true);
                    threads.RemoveAt(i);
                }
            }
        }

        /// <summary>
        ///     激活。
        /// </summary>
        private void React ()
        {
            // Runs on the caller's thread and on worker threads through onTaskFinished. The lock
            // is reentrant for calls from Enqueue and Adjust.
            lock (threads)
            {
                while (waitlist.Count > 0)
                {
                    // The task is only peeked here and is dequeued after a worker accepts it, so
                    // it is never lost.
                    var task = waitlist.Peek();
                    // Any stops at the first worker that accepts.
                    if (threads.Any(thread => thread.TryStart(task)))
                    {
                        waitlist.Dequeue();
                        continue;
                    }

                    if (threads.Count >= maxThreads)
                    {
                        // At the limit the task stays queued; the next onTaskFinished call runs
                        // React again.
                        break;
                    }

                    var thread = new WorkerThread(React);
                    // A new worker's slot is empty, so TryStart is expected to succeed.
                    if (!thread.TryStart(task))
                    {
                        throw new InvalidOperationException();
                    }

                    threads.Add(thread);
                    waitlist.Dequeue();
                }
            }
        }

        /// <summary>
        ///     将任务加入队列。 
        /// </summary>
        /// <param name="task">任务。</param>
        public void Enqueue (Action task)
        {
            lock (threads)
            {
                waitlist.Enqueue(task);
                React();
            }
        }
    }
}
