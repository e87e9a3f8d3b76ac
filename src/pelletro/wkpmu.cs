namespace pelletro
{
    using System;

    /// <summary>
    /// A failure of a file system call during a transfer, carrying the original exception (or
    /// none when the item was not found) to the problem handling.
    /// </summary>
    internal class wkpmu : Exception
    {
        public wkpmu(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public wkpmu(Exception innerException)
            : base(innerException.Message, innerException)
        {
        }
    }
}
