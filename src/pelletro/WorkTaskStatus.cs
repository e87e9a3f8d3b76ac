namespace pelletro
{
    /// <summary>
    /// Status of a WorkTask. A task moves only forward through these values (WorkTask.TrySetStatus
    /// compares them by order); the last three are final.
    /// </summary>
    internal enum WorkTaskStatus
    {
        Created = 0,
        WaitingForActivation = 1,
        WaitingToRun = 2,
        Running = 3,
        RanToCompletion = 4,
        Canceled = 5,
        Faulted = 6,
    }
}
