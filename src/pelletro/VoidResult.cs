namespace pelletro
{
    /// <summary>
    /// The empty result of a task or function that has no value of its own.
    /// </summary>
    internal struct VoidResult
    {
        public static readonly VoidResult Value = default(VoidResult);
    }
}
