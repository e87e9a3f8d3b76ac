namespace pelletro
{
    using System;

    /// <summary>
    /// An awaiter: OnCompleted schedules the continuation to run once the awaited work is done.
    /// </summary>
    internal interface IAwaiter
    {
        void OnCompleted(Action p0);
    }
}
