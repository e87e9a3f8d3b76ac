namespace pelletro
{
    /// <summary>
    /// Status of a WorkTask. A task moves only forward through these values (WorkTask.TrySetStatus
    /// compares them by order); the last three are final.
    /// </summary>
    internal enum sntnq
    {
        ukfup = 0,
        guuwp = 1,
        ijdvb = 2,
        rvkvu = 3,
        xqklm = 4,
        simfi = 5,
        xwtdx = 6,
    }
}
