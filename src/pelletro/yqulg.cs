namespace pelletro
{
    using System;

    /// <summary>
    /// Thrown when an operation stops because its token was canceled.
    /// </summary>
    [Serializable]
    internal class yqulg : OperationCanceledException
    {
        public yqulg()
        {
        }

        public yqulg(string message)
            : base(message)
        {
        }

        public yqulg(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
