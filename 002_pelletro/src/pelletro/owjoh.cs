namespace pelletro
{
    using System;

    /// <summary>
    /// An awaitable queue: items are added at once or through a finished task, and the next item is
    /// awaited with a cancellation token.
    /// </summary>
    internal interface owjoh<T> : IDisposable
    {
        void wtgnx(T p0);

        WorkTask pgxlo(T p0);

        dpnks<T> okuew(cmpye p0);

        T[] gplpt();
    }
}
