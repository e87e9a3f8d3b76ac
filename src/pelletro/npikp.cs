namespace pelletro
{
    using System;

    /// <summary>
    /// Thrown when received binary data is not in the expected form.
    /// </summary>
    internal class npikp : Exception
    {
        public npikp(string message)
            : base(message)
        {
        }
    }
}
