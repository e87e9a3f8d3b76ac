namespace pelletro
{
    /// <summary>
    /// The empty result of a task or function that has no value of its own.
    /// </summary>
    internal struct xgzzo
    {
        public static readonly xgzzo sndti = default(xgzzo);
    }
}
