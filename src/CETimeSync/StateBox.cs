using System;
using SymeVo.Phoenix.Core.Options;

namespace CETimeSync
{
    // Threadsafe box for holding a value.
    // Extremely limited threadsafe access: only Value and Transform().
    // Useful when you want to use an object in multiple threads and are afraid to screw up by forgetting to
    // use locks everywhere.
    internal class StateBox<T> : IDisposable
    {
        private readonly SignalLock mut;
        private T state;

        public StateBox(T initState)
        {
            // The lock object must exist before setUnsafe runs, because setUnsafe locks on it; a
            // null lock target would throw.
            mut = new SignalLock();
            setUnsafe(initState);
        }

        // Atomic get.
        public T Value
        {
            get
            {
                // C# lock is reentrant on the same thread, so reading Value from inside a
                // Transform callback or setter does not deadlock.
                lock (mut)
                    return state;
            }
        }

        public void Dispose()
        {
            // Dispose the lock.
            mut.Dispose();
        }

        // Atomic state change.
        // The processing function gets the current value and a setter for the new state.
        public Unit Transform(Func<T, Signal, Unit> act)
        {
            // The callback gets the value read when it starts; each setter call replaces state
            // under the lock.
            return mut.RunAction(new Func<Unit>(() => act(Value, setUnsafe)), null);
        }

        // Same as Transform but also returns a result.
        public Result<TResult> TransformResult<TResult>(Func<T, Signal, Result<TResult>> act)
        {
            return mut.RunFunction<TResult>(new Func<Result<TResult>>(() => act(Value, setUnsafe)), null);
        }

        // Signal callback: sets the new state.
        public delegate void Signal(T state);

        void setUnsafe(T s)
        {
            lock (mut)
                state = s;
        }
    }
}
