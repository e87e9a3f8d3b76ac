namespace pelletro
{
    using System.IO;

    /// <summary>
    /// A stream that finishes its work once when it is closed.
    /// </summary>
    internal abstract class FinishOnCloseStream : Stream
    {
        private bool closed;

        /// <summary>
        /// Finishes the work; called once, on the first Close or Dispose.
        /// </summary>
        protected abstract void Finish();

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && !closed)
                {
                    closed = true;
                    Finish();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
