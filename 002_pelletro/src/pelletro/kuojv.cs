namespace pelletro
{
    using System;

    /// <summary>
    /// An awaiter: xesyt schedules the continuation to run once the awaited work is done.
    /// </summary>
    internal interface kuojv
    {
        void xesyt(Action p0);
    }
}
