namespace pelletro
{
    using System;

    /// <summary>
    /// An awaitable queue: items are added at once or through a finished task, and the next item is
    /// awaited with a cancellation token.
    /// </summary>
    internal interface IAwaitableQueue<T> : IDisposable
    {
        void Enqueue(T p0);

        WorkTask EnqueueAsync(T p0);

        WorkTask<T> DequeueAsync(WorkCancellationToken p0);

        T[] ToArray();
    }
}
