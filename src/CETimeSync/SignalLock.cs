using System;
using System.Threading;
using SymeVo.Phoenix.Core.Options;

namespace CETimeSync
{
    /// <summary>
    /// A lock that runs a function while it holds the lock. It is a Monitor on this object, so code
    /// already holding the lock on the same thread (lock (signalLock)) goes straight through.
    /// </summary>
    internal sealed class SignalLock : IDisposable
    {
        private bool disposed;

        public Unit RunAction(Func<Unit> action, TimeSpan? timeout)
        {
            return Run(action, timeout);
        }

        public Result<TResult> RunFunction<TResult>(Func<Result<TResult>> function, TimeSpan? timeout)
        {
            return Run(function, timeout);
        }

        /// <summary>
        /// After Dispose every run throws ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
            disposed = true;
        }

        /// <summary>
        /// Waits for the lock at most timeout (null waits as long as it takes), else throws
        /// TimeoutException without running the function.
        /// </summary>
        private T Run<T>(Func<T> function, TimeSpan? timeout)
        {
            if (function == null)
                throw new ArgumentNullException("function");
            if (disposed)
                throw new ObjectDisposedException("SignalLock");

            bool taken = false;
            try
            {
                if (timeout.HasValue)
                    Monitor.TryEnter(this, timeout.Value, ref taken);
                else
                    Monitor.Enter(this, ref taken);
                if (!taken)
                    throw new TimeoutException();
                return function();
            }
            finally
            {
                if (taken)
                    Monitor.Exit(this);
            }
        }
    }

    /// <summary>
    /// What a function run under a lock gives back.
    /// </summary>
    internal sealed class Result<T>
    {
    }
}
